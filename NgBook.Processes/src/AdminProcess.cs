/*
 * Runs the Admin data operations against the NgBook database, including a login check that
 * compares the password here rather than in the database. Each CRUD operation comes in two forms:
 * one runs on a LocalTransaction the caller supplies, and the other reads the NgBook connection
 * string from DBConfig on every call. The class holds no state between calls.
 */
using System;
using System.Linq;
using NgBook.Entities;
using QuareRel.Transaction;
using System.Collections.Generic;
using QuareRel.Common.Security;
using QuareRel.Common.Log;

namespace NgBook.Processes
{
    public class AdminProcess
    {
        public Admin UserLogin(string userName, string password)
        {
            Admin admin = null;
            try
            {
                // Only the user name goes to the _UserLogin procedure, which fetches the row, and
                // the password is checked below.
                admin = Admin.GetOneObjectByProcName(DBConfig.ConnStrForNgBook, "_UserLogin", new object[] { userName });
            }
            catch (Exception exp)
            {
                // Any lookup error is logged and returned as null, so callers get the same result
                // for a database failure as for a wrong login.
                ApplicationLog.WriteLine(exp.Message, "txt", "Log");
                return null;
            }

            // The null test comes first so UserPassword is never read from a missing row. Both the
            // MD5.EnMD5 value of the input and the stored password are lowercased, so a match does
            // not depend on letter case.
            if (admin == null || MD5.EnMD5(password).ToLower() != admin.UserPassword.ToLower())
            {
                return null;
            }

            return admin;
        }

        public object Insert(LocalTransaction lt, string userName, string userPassword, string themeForld)
        {
            return Admin.Insert(lt, userName, userPassword, themeForld);
        }

        public object Insert(string userName, string userPassword, string themeForld)
        {
            return Admin.Insert(DBConfig.ConnStrForNgBook, userName, userPassword, themeForld);
        }

        public object Insert(LocalTransaction lt, Admin admin)
        {
            return admin.ObjInsert(lt);
        }

        public object Insert(Admin admin)
        {
            return admin.ObjInsert(DBConfig.ConnStrForNgBook);
        }

        public void Update(LocalTransaction lt, Admin admin)
        {
            admin.Update(lt);
        }

        public void Update(Admin admin)
        {
            admin.Update(DBConfig.ConnStrForNgBook);
        }

        public Admin Select(LocalTransaction lt, int iD)
        {
            return Admin.Select(lt, iD);
        }

        public Admin Select(int iD)
        {
            return Admin.Select(DBConfig.ConnStrForNgBook, iD);
        }

        public void Delete(LocalTransaction lt, int iD)
        {
            Admin.Delete(lt, iD);
        }

        public void Delete(int iD)
        {
            Admin.Delete(DBConfig.ConnStrForNgBook, iD);
        }

        public List<Admin> SelectAll()
        {
             // AdminsSelectAll is called with an empty argument array, so it receives no
             // parameters.
             return Admin.GetListsByProcName(DBConfig.ConnStrForNgBook, "AdminsSelectAll", new object[0]);
        }
    }
}
