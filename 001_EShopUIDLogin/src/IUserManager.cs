using System;


namespace Tiger.UIDLogin
{
    /// <summary>
    /// Member Manager 接口
    /// 验证用户名和密码
    /// 创建用户
    /// 得到用户GUID
    /// 判断用户是否存在
    /// </summary>
    public interface IUserManager
    {
        //验证用户名和密码
        bool CheckUser(string sUser, string sPassword);
        //验证 unionid 对应的 UID 信息
        Guid CheckUnionUser(string unionid,string type);
        //创建用户
        Guid CreateUser(string sUser, string sPassword);
        //创建平行用户
        Guid CreateUser(string sUser, string sPassword, string sid, string stype);
        //得到GUID
        Guid GetUserUID(string sUser);
        //根据GUID得到username
        string GetUser(Guid userGUID);
        //根据username得到password
        string GetUserPassword(string sUser);
        //得到用户创建时间
        DateTime GetUserCreate(Guid UIDGuid);
        //判断用户是否存在
        bool ExistsUser(string sUser);
        //修改用户密码
        bool ChangePassword(string user,string oldPassword, string newPassword);
        //修改用户名
        bool ChangeUserName(Guid userGUID, string newUserName);
        //修改用户密保问题
        bool ChangePasswordQuestion(Guid userGUID, string origanswer, string question, string answer);
    }
}
