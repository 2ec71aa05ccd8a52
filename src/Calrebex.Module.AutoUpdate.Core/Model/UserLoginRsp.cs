namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// 用户登陆
    /// </summary>
    public class UserLoginRsp
    {
    }

}
