/*
 * Runs the data layer against the NgBook database: inserts, reads and deletes through BookProcess
 * and ReplayProcess, LocalTransaction commit, rollback and nesting, the stored-procedure and
 * SQL-text helpers, error classification and paged listing. Most tests read their results and
 * remove their rows before they assert, so a failing assertion still leaves nothing behind.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using NgBook.Entities;
using NgBook.Processes;
using QuareRel.DataHelper;
using QuareRel.Transaction;
using Xunit;

namespace NgBook.Tests
{
    // The data layer against PostgreSQL through the SQL Server stand-in (scripts/start-db.sh).
    // Each test makes its own rows with unique values and removes the messages it keeps, so the
    // database need not be empty and the site's pages are left as they were.
    public class DataLayerTests
    {
        /// <summary>
        /// The NgBook connection string from the test config, used where a call takes the string or
        /// a connection itself.
        /// </summary>
        static readonly string Cs = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
        readonly BookProcess bp = new BookProcess();
        readonly ReplayProcess rp = new ReplayProcess();

        /// <summary>
        /// Twelve hex digits of a fresh GUID, such as 3f2a9c0b7d14, which keeps titles and admin
        /// names from clashing with rows left by other runs.
        /// </summary>
        static string U() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

        static SqlParameter[] Id(int id) { return new[] { new SqlParameter("@id", id) }; }

        static int Replies(int bookId)
        {
            // The names are quoted so PostgreSQL keeps the mixed case of Replays and Book_ID
            // instead of folding them to lower case.
            return Replay.GetListsBySqlText(Cs, "SELECT * FROM \"Replays\" WHERE \"Book_ID\" = @id", Id(bookId)).Count;
        }

        int AddBook(LocalTransaction lt, DateTime time, byte state = 0, bool open = true)
        {
            // Returns the new book's ID. With lt, the insert belongs to that transaction and goes
            // if it rolls back; without it, the row stands at once.
            return lt == null
                ? Convert.ToInt32(bp.Insert("c", U(), "127.0.0.1", "nick", null, "1", "p", time, state, open))
                : Convert.ToInt32(bp.Insert(lt, "c", U(), "127.0.0.1", "nick", null, "1", "p", time, state, open));
        }

        void Remove(params int[] ids)
        {
            foreach (int id in ids)
            {
                // Each id loses its book and every reply to it, one statement at a time, outside
                // any transaction.
                bp.Delete(id);
                SqlTextHelper.ExecuteNonQuery("DELETE FROM \"Replays\" WHERE \"Book_ID\" = @id", Id(id));
            }
        }

        [Fact]
        public void CommittedTransactionKeepsRowsAndDeletesMessageBeforeReplies()
        {
            // Rows written in the first unit must be readable after commit by calls without a
            // transaction; the second unit removes the book ahead of its replies, and both must
            // then be gone.
            int id;
            using (var lt = new LocalTransaction("NgBook"))
            {
                id = AddBook(lt, DateTime.Now);
                rp.Insert(lt, "reply", DateTime.Now, id);
                lt.Commit();
            }
            Assert.NotNull(bp.Select(id));
            Assert.Equal(1, Replies(id));
            using (var lt = new LocalTransaction("NgBook"))
            {
                bp.Delete(lt, id);
                rp.DeleteReplayByBookID(lt, id);
                lt.Commit();
            }
            Assert.Null(bp.Select(id));
            Assert.Equal(0, Replies(id));
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRows()
        {
            int id;
            using (var lt = new LocalTransaction("NgBook"))
            {
                id = AddBook(lt, DateTime.Now);
                // Inside the unit, a select on the same transaction sees the uncommitted row;
                // after Rollback, a select outside it finds nothing.
                Assert.NotNull(bp.Select(lt, id));
                lt.Rollback();
            }
            Assert.Null(bp.Select(id));
        }

        [Fact]
        public void NestedUnitJoinsTheOuterOne()
        {
            int id;
            using (var outer = new LocalTransaction("NgBook"))
            {
                using (var inner = new LocalTransaction("NgBook"))
                {
                    // A unit opened while another is current reuses that unit's connection, and
                    // the inner Commit leaves the outer unit open, so the outer Rollback still
                    // discards the inner insert.
                    Assert.Same(outer.Connection, inner.Connection);
                    id = AddBook(inner, DateTime.Now);
                    inner.Commit();
                }
                // Disposing the inner unit makes the outer one Current again.
                Assert.Same(outer, LocalTransaction.Current);
                outer.Rollback();
            }
            Assert.Null(bp.Select(id));
        }

        [Fact]
        public void StoreHelperCachesParametersAndSendsNull()
        {
            // Whole seconds survive exactly: SQL Server's datetime keeps time in 1/300-second
            // steps, and 9 s is 2700 of them, so the CreateTime check can hold.
            var time = new DateTime(2020, 5, 6, 7, 8, 9);
            int first = Convert.ToInt32(SqlStoreHelper.ExecuteScalar("BooksInsert", "a", "t1", "ip", "n", "e@x", "f", "p", time, (byte)0, true));
            // This call passes null for the email, which must reach the row as NULL rather than
            // fail or become text.
            int second = Convert.ToInt32(SqlStoreHelper.ExecuteScalar("BooksInsert", "b", "t2", "ip", "n", null, "f", "p", time, (byte)1, false));
            Book b = bp.Select(second);
            // The rows are removed before the assertions, so a failing one still cleans up.
            Remove(first, second);
            Assert.True(second > first);
            Assert.Null(b.Email);
            Assert.Equal("t2", b.Title);
            Assert.Equal(time, b.CreateTime);
            Assert.Equal((byte)1, b.State);
            Assert.False(b.IsOpen);
        }

        [Fact]
        public void FirstCallsOfAProcedureFromManyThreadsAllRun()
        {
            // "ReplaysSelect" is called nowhere else in this process, so every thread meets it first.
            var barrier = new Barrier(8);
            var failures = new System.Collections.Concurrent.ConcurrentBag<Exception>();
            var threads = Enumerable.Range(0, 8).Select(i => new Thread(() =>
            {
                using (var conn = new SqlConnection(Cs))
                {
                    conn.Open();
                    // The barrier holds every thread until all eight have opened their
                    // connections, so their first ReplaysSelect calls start together.
                    barrier.SignalAndWait();
                    try
                    {
                        SqlStoreHelper.ExecuteReader("ReplaysSelect", conn, 0).Dispose();
                    }
                    catch (Exception e)
                    {
                        // Exceptions are collected rather than left to escape, because one
                        // escaping a worker thread ends the process instead of failing this test;
                        // the main thread asserts the bag is empty.
                        failures.Add(e);
                    }
                }
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            Assert.Empty(failures);
        }

        [Fact]
        public void FailedReaderClosesTheConnectionItOpened()
        {
            // App.config's ConnectionString pools one connection, so a leaked one times the next call out.
            Assert.ThrowsAny<InvalidOperationException>(() => SqlStoreHelper.ExecuteReader("NoSuchProcedure"));
            Assert.ThrowsAny<SqlException>(() => SqlTextHelper.ExecuteReader("SELECT * FROM \"NoSuchTable\""));
            using (SqlDataReader reader = SqlTextHelper.ExecuteReader("SELECT 1"))
            {
                Assert.True(reader.Read());
            }
        }

        [Fact]
        public void TextHelperRunsSqlWithParameters()
        {
            int id = AddBook(null, DateTime.Now, 0, false);
            SqlTextHelper.ExecuteNonQuery("UPDATE \"Books\" SET \"Title\" = @title WHERE \"ID\" = @id",
                new[] { new SqlParameter("@title", "新标题"), new SqlParameter("@id", id) });
            object title = SqlTextHelper.ExecuteScalar("SELECT \"Title\" FROM \"Books\" WHERE \"ID\" = @id", Id(id));
            Remove(id);
            Assert.Equal("新标题", title);
        }

        [Fact]
        public void DuplicateAdminNameIsUniqueConstraintViolation()
        {
            string name = "admin" + U();
            // The first insert must succeed. The same name again must raise a SqlException that
            // the helper classes as a unique-constraint breach and not a foreign-key one.
            Assert.True(Convert.ToInt32(new AdminProcess().Insert(name, "pw", "0")) > 0);
            var e = Assert.ThrowsAny<SqlException>(() => new AdminProcess().Insert(name, "pw", "0"));
            Assert.True(SqlStoreHelper.IsUniqueConstraintException(e));
            Assert.False(SqlStoreHelper.IsForeignKeyContraintException(e));
        }

        [Fact]
        public void GetBooksPagesPinnedFirstThenNewestAndFilters()
        {
            DateTime t = DateTime.Now;
            // Three books a second apart: pinned has state 1, hidden is not open and newest is the
            // latest. Pinned is the oldest, so its place at the top can only come from its state.
            int pinned = AddBook(null, t.AddSeconds(-3), 1), hidden = AddBook(null, t.AddSeconds(-2), 0, false), newest = AddBook(null, t);
            // Two replies to newest: the test later expects one stored reply whose content is
            // "second", so a later ReplayBack replaces the earlier one.
            rp.ReplayBack(newest, "first");
            rp.ReplayBack(newest, "second");
            Func<string, int> count = where => Convert.ToInt32(SqlTextHelper.ExecuteScalar("SELECT count(*) FROM \"Books\"" + where));
            // These totals over all books and over open ones are taken after the inserts; they
            // serve as page sizes and as expected counts.
            int all = count(""), open = count(" WHERE \"IsOpen\"");

            var books = bp.GetBooks(1, all, 0);
            var ids = books.Select(b => b.ID).ToList();
            int at = ids.IndexOf(newest);
            // Page at+1 with one row per page lands on list position at: if newest sits at index
            // 2, page 3 of size 1 holds only it.
            var page = bp.GetBooks(at + 1, 1, 0);
            var openIds = bp.GetBooks(1, all, 1).Select(b => b.ID).ToList();
            var openPage = bp.GetBooks(1, 1, 1);
            int replies = Replies(newest);
            Remove(pinned, hidden, newest);

            Assert.Equal(all, ids.Count);
            Assert.True(ids.IndexOf(pinned) < at && at < ids.IndexOf(hidden));
            Assert.Equal(newest, page.Single().ID);
            // FriendCount carries the total number of matching books on each row, not the page
            // size: all here, and open for the open-only filter.
            Assert.Equal(all, page[0].FriendCount);
            Assert.Equal("second", page[0].ReplayContent);
            Assert.Equal(1, replies);
            Assert.Equal(open, openIds.Count);
            Assert.Equal(open, openPage[0].FriendCount);
            Assert.Contains(pinned, openIds);
            Assert.DoesNotContain(hidden, openIds);
        }
    }
}
