/*
 * Runs Replay data operations on the NgBook database. Each CRUD call is offered in two forms, one
 * with a caller's LocalTransaction and one with DBConfig's connection string. Two extra procedure
 * calls add a Replay to a book stamped with the current time, and remove every Replay of a given
 * book.
 */
using System;
using System.Linq;
using NgBook.Entities;
using QuareRel.Transaction;
using System.Collections.Generic;

namespace NgBook.Processes
{
    public class ReplayProcess
    {
        public object Insert(LocalTransaction lt, string content, DateTime createTime, int book_ID)
        {
            return Replay.Insert(lt, content, createTime, book_ID);
        }

        public object Insert(string content, DateTime createTime, int book_ID)
        {
            return Replay.Insert(DBConfig.ConnStrForNgBook, content, createTime, book_ID);
        }

        public object Insert(LocalTransaction lt, Replay replay)
        {
            return replay.ObjInsert(lt);
        }

        public object Insert(Replay replay)
        {
            return replay.ObjInsert(DBConfig.ConnStrForNgBook);
        }

        public void Update(LocalTransaction lt, Replay replay)
        {
            replay.Update(lt);
        }

        public void Update(Replay replay)
        {
            replay.Update(DBConfig.ConnStrForNgBook);
        }

        public Replay Select(LocalTransaction lt, int iD)
        {
            return Replay.Select(lt, iD);
        }

        public Replay Select(int iD)
        {
            return Replay.Select(DBConfig.ConnStrForNgBook, iD);
        }

        public void Delete(LocalTransaction lt, int iD)
        {
            Replay.Delete(lt, iD);
        }

        public void Delete(int iD)
        {
            Replay.Delete(DBConfig.ConnStrForNgBook, iD);
        }

        public List<Replay> SelectAll()
        {
            return Replay.GetListsByProcName(DBConfig.ConnStrForNgBook, "ReplaysSelectAll", new object[0]);
        }

        public void ReplayBack(int bookID, string content)
        {
            // The creation time is taken from the local clock when the call runs. The array order
            // is content, time, bookID, the same order Insert uses, not the order of this method's
            // own parameters.
            Replay.ExecuteProcNonQuery(DBConfig.ConnStrForNgBook, "_ReplayBack", new object[] { content, DateTime.Now, bookID });
        }

        public void DeleteReplayByBookID(LocalTransaction lt, int bookid)
        {
            // This method has only a transaction form, so it must run on a LocalTransaction the
            // caller already holds, for example alongside BookProcess.Delete(lt, id).
            Replay.ExecuteProcNonQuery(lt, "_DeleteReplayByBookID", new object[] { bookid });
        }
    }
}
