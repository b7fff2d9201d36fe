/*
 * Looks up, creates and edits user accounts by calling stored procedures on one configured
 * database. It also keeps two lookup tables in the ASP.NET application cache: user name to GUID,
 * and GUID to user name. GetUserUID and GetUser read the cache first and, on a miss, query the
 * database and fill both directions. The create methods and ChangeUserName overwrite or remove
 * these entries so later lookups see the new data. ExistsUser is built on GetUserUID and so shares
 * its cached answers, while the other methods turn a scalar result into a boolean, a string or a
 * date.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Web;

namespace Tiger.UIDLogin
{
    /// <summary>
    /// Implements IUserManager with no per-instance state besides the connection name; the
    /// HttpRuntime cache it reads and writes is shared by every instance in the process.
    /// </summary>
    public class LocalUserManager : IUserManager
    {
        /// <summary>
        /// Name of the Enterprise Library database configuration entry; each method passes it to
        /// DatabaseFactory.CreateDatabase to get a Database object for that call.
        /// </summary>
        private string _sDataSource = "DataAccessUID";
        public LocalUserManager()
        {
        }
        #region IUserManager 成员

        public bool CheckUser(string sUser, string sPassword)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_CheckUser";
            // The procedure is expected to return one integer status: 0 means the name and
            // password matched, and any other value is treated as a failed check.
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, sUser);
            db.AddInParameter(cmd, "psPassword", DbType.String, sPassword);

            //get the returned value
            int iRet = (int)db.ExecuteScalar(cmd);

            //if it is 0, it is success, else failed.
            if (iRet == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        ///根据 unionid 查得对应的 UID 信息
        public Guid CheckUnionUser(string sUser, string type)
        {
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);

            string strSQLCommand = "es_uid_global_CheckUnionUser";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "pcUser", DbType.String, sUser);
            db.AddInParameter(cmd, "pcType", System.Data.DbType.String, type);
            // A database NULL becomes an empty string here and leads to Guid.Empty, so callers can
            // test for Guid.Empty to mean no linked account for this id and type.
            string strRet = db.ExecuteScalar(cmd).ToString();
            Guid iRet = System.Guid.Empty;
            // A non-empty result must be in GUID format, otherwise the Guid constructor throws a
            // FormatException.
            if (strRet.Length > 0)
            {
                iRet = new System.Guid(strRet);
            }
            return iRet;
        }

        ///根据 unionid 创建 uid 信息
        public Guid CreateUser(string sUser, string sPassword)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_CreateUser";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, sUser);
            db.AddInParameter(cmd, "psPassword", DbType.String, sPassword);

            //根据数据库返回值得到用户的GUID
            string iRet = db.ExecuteScalar(cmd).ToString();         
            Guid UserGuid;
            // An empty result, including a database NULL, maps to Guid.Empty, the same marker that
            // GetUserUID and ExistsUser treat as "no such user".
            if (iRet != "")
            {
                UserGuid = new Guid(iRet);
            }
            else
            {
                UserGuid = Guid.Empty;
            }

            //Cache用户的GUID
            System.Web.Caching.Cache cache = HttpRuntime.Cache;
            // The name-to-GUID entry is replaced so that a Guid.Empty cached by an earlier
            // GetUserUID call for this name no longer hides the new account. The GUID-to-name
            // entry is not written here and is filled on the next GetUser call.
            string strCacheKey = "es_uid_global_GetUserByName__" + sUser;
            cache.Remove(strCacheKey);
            cache.Insert(strCacheKey, UserGuid);

            return UserGuid;
        }

        ///创建 uid 的平行用户信息
        public Guid CreateUser(string sUser, string sPassword, string sId, string sType)
        {
            // 使用 dataAccessUID 进入
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_CreateUnionUser";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, sUser);
            db.AddInParameter(cmd, "psPassword", DbType.String, sPassword);
            db.AddInParameter(cmd, "psId", DbType.String, sId);
            db.AddInParameter(cmd, "psType", DbType.String, sType);

            //根据数据库返回值得到用户的GUID
            string iRet = db.ExecuteScalar(cmd).ToString();            
            Guid UserGuid;
            if (iRet != "")
            {
                UserGuid = new Guid(iRet);
            }
            else
            {
                UserGuid = Guid.Empty;
            }

            //Cache用户的GUID
            System.Web.Caching.Cache cache = HttpRuntime.Cache;
            // Same cache update as the two-argument CreateUser; the key is built from the user
            // name only, so id and type play no part in the cached lookup.
            string strCacheKey = "es_uid_global_GetUserByName__" + sUser;
            cache.Remove(strCacheKey);
            cache.Insert(strCacheKey, UserGuid);

            return UserGuid;
        }


        //根据UserName得到用户GUID
        public Guid GetUserUID(string sUser)
        {
            // Get Cache
            System.Web.Caching.Cache cache = HttpRuntime.Cache;
            string strCacheKey = "es_uid_global_GetUserByName__" + sUser;
            // The cached value is a Guid object, round-tripped through its string form to build
            // the return value.
            if (cache[strCacheKey] != null)
                return new Guid(cache[strCacheKey].ToString());


            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_GetUserByName";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, sUser);

            //根据数据库返回值得到用户的GUID
            string iRet = db.ExecuteScalar(cmd).ToString();          
            Guid UserGuid;
            // Example: for a name not in the table the scalar result is empty, so UserGuid becomes
            // Guid.Empty. That empty value is cached below, and later calls answer from the cache
            // without querying until the entry is removed or replaced.
            if (iRet != "")
            {
                UserGuid = new Guid(iRet);
            }
            else
            {
                UserGuid = Guid.Empty;
            }
            //Cache用户的GUID
            cache.Insert(strCacheKey, UserGuid);

            //Cache用户的名
            string strCacheKey2 = "es_uid_global_GetUserByGUID__" + UserGuid.ToString();
            // Also fills the reverse direction, so a following GetUser call for this GUID needs no
            // database query.
            cache.Insert(strCacheKey2, sUser);

            return UserGuid;
        }
         //根据UserGuid得到UserName(Unionid)
        public string GetUser(Guid UserGUID)
        {
            // Get Cache
            System.Web.Caching.Cache cache = HttpRuntime.Cache;
            // Mirror of GetUserUID: the cache is checked first, then the stored procedure runs,
            // then both cache directions are written.
            string strCacheKey = "es_uid_global_GetUserByGUID__" + UserGUID.ToString();
            if (cache[strCacheKey] != null)
                return cache[strCacheKey].ToString();


            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_GetUserByGUID";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "UIDGuid", DbType.Guid, UserGUID);

            //得到用户信息
            string strRet = Convert.ToString(db.ExecuteScalar(cmd));

            // An unknown GUID yields an empty string here, and that empty name is what gets cached
            // and returned.
            if (strRet == null)
                strRet = "";

            //Cache用户信息
            cache.Insert(strCacheKey, strRet);

            //Cache用户GUID
            string strCacheKey2 = "es_uid_global_GetUserByName__" + strRet;
            // Stores the GUID as the answer for this name, matching what GetUserUID would cache
            // for it.
            cache.Insert(strCacheKey2, UserGUID);

            return strRet ;
        }

        //根据UserName得到Password
        public string GetUserPassword(string sUser)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            // Unlike the name and GUID lookups, the password is read from the database on every
            // call and is never cached.
            string strSQLCommand = "es_uid_global_GetUserPassword";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, sUser);

            //根据数据库返回值得到用户密码
            string sRet = Convert.ToString(db.ExecuteScalar(cmd));

            if (sRet == null)
                sRet = "";
            return sRet;
        }

        //是否存在UserName
        public bool ExistsUser(string sUser)
        {
            // Existence depends only on whether the name maps to a non-empty GUID. The answer can
            // therefore come from a cache entry written by GetUserUID, GetUser or CreateUser
            // rather than from a fresh query.
            Guid UserGuid = this.GetUserUID(sUser);
            if (UserGuid == Guid.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        ///更改密码
        public bool ChangePassword(string user,string oldPassword, string newPassword)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            // Only names and GUIDs are cached, so a password change needs no cache cleanup.
            string strSQLCommand = "es_uid_global_ChangeUserPassword";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psUser", DbType.String, user);
            db.AddInParameter(cmd, "psOldPassword", DbType.String, oldPassword);
            db.AddInParameter(cmd, "psNewPassword", DbType.String, newPassword);

            //get the returned value
            int iRet = int.Parse(db.ExecuteScalar(cmd).ToString());

            //if it is 0, it is success, else failed.
            if (iRet == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        ///更改用户名
        public bool ChangeUserName(Guid userGUID, string newUserName)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            // On success the cached mappings for this user are dropped rather than updated, so the
            // next GetUserUID or GetUser call reloads them from the database.
            string strSQLCommand = "es_uid_global_ChangeUserName";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "pgUserGUID", DbType.Guid, userGUID);
            db.AddInParameter(cmd, "psNewName", DbType.String, newUserName);

            //get the returned value
            int iRet = int.Parse(db.ExecuteScalar(cmd).ToString());

            //if it is 0, it is success, else failed.
            if (iRet == 0)
            {
                System.Web.Caching.Cache cache = HttpRuntime.Cache;
                string strCacheKey = "es_uid_global_GetUserByGUID__" + userGUID.ToString();
                // The old name can only be found through the cached GUID-to-name entry, so its
                // name-to-GUID entry is removed only when that entry is present.
                object oldName = cache[strCacheKey];
                if (oldName != null)
                    cache.Remove("es_uid_global_GetUserByName__" + oldName.ToString());
                // The new name is cleared too, because an earlier lookup of it may have cached
                // Guid.Empty, which would make ExistsUser and GetUserUID report the renamed
                // account as missing.
                cache.Remove("es_uid_global_GetUserByName__" + newUserName);
                cache.Remove(strCacheKey);
                return true;
            }
            else
            {
                return false;
            }
        }

        ///修改用户密保问题
        public bool ChangePasswordQuestion(Guid userGUID, string origanswer, string question, string answer)
        {
            // Call Stored Procedure to check
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            // This procedure works on the customer entity by GUID and receives the current answer
            // along with the new question and answer.
            string strSQLCommand = "es_Entity_SetPasswordQuestionByCustomerGUID";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "psCustomerGUID", DbType.Guid, userGUID);
            db.AddInParameter(cmd, "psOrigAnsr", DbType.String, origanswer);
            db.AddInParameter(cmd, "psQuestion", DbType.String, question);
            db.AddInParameter(cmd, "psAnswer", DbType.String, answer);

            //get the returned value
            int iRet = int.Parse(db.ExecuteScalar(cmd).ToString());

            //if it is 1, it is success, else failed.
            if (iRet == 1)
            {
                // This procedure signals success with 1, not the 0 used by the other
                // status-returning procedures in this class.
                return true;
            }
            else
            {
                return false;
            }
        }

        ///获取用户创建时间
        public DateTime GetUserCreate(Guid UIDGuid)
        {
            Database db = DatabaseFactory.CreateDatabase(_sDataSource);
            string strSQLCommand = "es_uid_global_GetCreateDate";
            DbCommand cmd = db.GetStoredProcCommand(strSQLCommand);
            db.AddInParameter(cmd, "@UIDGuid", DbType.Guid, UIDGuid);
            // Convert.ToDateTime turns a null scalar into DateTime.MinValue, while a database NULL
            // raises an InvalidCastException.
            DateTime dCreateTime = Convert.ToDateTime(db.ExecuteScalar(cmd));

            return dCreateTime;
        }
        #endregion
    }
}
