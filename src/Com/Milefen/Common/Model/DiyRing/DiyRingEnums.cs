namespace Com.Milefen.Common.Model.DiyRing
{
    /// <summary>
    /// 验证码用途
    /// </summary>
    public enum RandomcodeUseType
    {
        Login
    }

    /// <summary>
    /// 彩铃业务开通类型
    /// </summary>
    public enum Registertype
    {
        Person,
        Company
    }
}
