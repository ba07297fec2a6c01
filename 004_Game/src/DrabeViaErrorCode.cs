/*
 * Numeric result codes: zero means success, parameter errors start at 1001 and login or account
 * errors at 1101.
 */
namespace Game
{
    public enum DrabeViaErrorCode
    {
        ERRNO_SUCCEED = 0,
        // 参数错误 
        ParamError = 1001,
        /// <summary>
        /// GUID_Repeti resolves to 1004, and Request_More below to 1010.
        /// </summary>
        GUID_Repeti = ParamError + 3,
        Request_More = GUID_Repeti + 6,

        Login_Fail = 1101,

        Sms_Error = 1109,

        NotHas_User = 1113,

        Password_Error = 1114,

        /// <summary>
        /// 手机验证码
        /// </summary>
        Code_Error = 1120,

        Password_Error_More = 1122,

        User_Lock = 1142,

        New_Device = 1143,

        User_Free = 1147,

        Request_Bind = 1144,
        Http_Not_Post = 1304,
    }
}
