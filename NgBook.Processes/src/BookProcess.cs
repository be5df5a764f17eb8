/*
 * Sends Book data operations to the NgBook database: paged listing, plus pinning and hiding a book
 * through named stored procedures. CRUD pairs follow, where one overload uses the caller's
 * LocalTransaction and the other uses DBConfig's NgBook connection string. Procedure arguments are
 * passed as positional object arrays, so their order must match each procedure's parameter list.
 */
using System;
using System.Linq;
using NgBook.Entities;
using QuareRel.Transaction;
using System.Collections.Generic;

namespace NgBook.Processes
{
    public class BookProcess
    {
        public List<Book> GetBooks(int pageIndex, int pageSize, int type)
        {
            // ReplayContent and FriendCount are given in a separate name array, apart from the
            // procedure arguments. The arguments follow in the order pageIndex, pageSize, type,
            // and how pages are counted is left to _GetBooks.
            return Book.GetListsByProcNameExAttr(DBConfig.ConnStrForNgBook, "_GetBooks", new object[] { "ReplayContent", "FriendCount" },
                new object[] { pageIndex, pageSize, type });
        }

        public void TopBook(int bookID,int topValue)
        {
            // bookID goes first and topValue second, and topValue is passed through without any
            // range check here.
            Book.ExecuteProcNonQuery(DBConfig.ConnStrForNgBook, "_TopBook", new object[] { bookID, topValue });
        }

        public void HidBook(int bookID, bool openValue)
        {
            // openValue is sent to _HidBook as a bool after bookID, and the procedure decides
            // which value makes the book hidden or shown.
            Book.ExecuteProcNonQuery(DBConfig.ConnStrForNgBook, "_HidBook", new object[] { bookID, openValue });
        }

        public object Insert(LocalTransaction lt, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // Arguments are passed on in the same order as this signature, so any change to the
            // parameter order must also be made in Book.Insert.
            return Book.Insert(lt, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);
        }

        public object Insert(string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            return Book.Insert(DBConfig.ConnStrForNgBook, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);
        }

        public object Insert(LocalTransaction lt, Book book)
        {
            return book.ObjInsert(lt);
        }

        public object Insert(Book book)
        {
            return book.ObjInsert(DBConfig.ConnStrForNgBook);
        }

        public void Update(LocalTransaction lt, Book book)
        {
            book.Update(lt);
        }

        public void Update(Book book)
        {
            book.Update(DBConfig.ConnStrForNgBook);
        }

        public Book Select(LocalTransaction lt, int iD)
        {
            return Book.Select(lt, iD);
        }

        public Book Select(int iD)
        {
            return Book.Select(DBConfig.ConnStrForNgBook, iD);
        }

        public void Delete(LocalTransaction lt, int iD)
        {
            Book.Delete(lt, iD);
        }

        public void Delete(int iD)
        {
            Book.Delete(DBConfig.ConnStrForNgBook, iD);
        }

        public List<Book> SelectAll()
        {
            return Book.GetListsByProcName(DBConfig.ConnStrForNgBook, "BooksSelectAll", new object[0]);
        }
    }
}
