/*
 * Stands in for the game's servers: the HuJiao passport the client signs in to (DrabeViaTool).
 * Form POSTs to passport/user/<action> are answered {code, msg, data{uid, token}}, code 0 being
 * success, the others the client's DrabeViaErrorCode numbers. Accounts are kept by mobile (area code and
 * number): those of Settings.passport with their password, and those an SMS code signed in.
 * getCode makes a 6-digit SMS code and getCaptcha a 4-letter picture code (the picture is its
 * text), each printed on the console as the phone or the screen would show it. login takes the
 * mobile and password, and after 3 wrong passwords in a row also the picture code; active (SMS
 * login) takes the mobile and its code; fastLogin the uid and token of an earlier sign-in. Each
 * sign-in gives a new token; the login service lets a DrabeVia player in only with the uid and
 * token of the latest.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Game;

namespace GameServer
{
    public class Passport
    {
        class User
        {
            public string uid, mobile, password, token, code, captcha;
            public int failures;
        }

        // DrabeViaErrorCode's numbers.
        const int Succeed = 0, ParamError = 1001, Login_Fail = 1101, NotHas_User = 1113, Password_Error = 1114, Code_Error = 1120, Password_Error_More = 1122;

        Dictionary<string, User> mobiles = new Dictionary<string, User>();
        Random random = new Random();
        int nextUid = 100001;

        public Passport(Settings settings)
        {
            foreach (string entry in settings.passport)
                Get(entry.Split(':')[0]).password = entry.Substring(entry.IndexOf(':') + 1);
        }

        User Get(string mobile)
        {
            User user;
            if (!mobiles.TryGetValue(mobile, out user))
                mobiles[mobile] = user = new User { mobile = mobile };
            return user;
        }

        static object Fail(int code, string msg)
        {
            return new { code, msg };
        }

        object SignIn(User user)
        {
            user.uid = user.uid ?? (nextUid++).ToString();
            user.token = Guid.NewGuid().ToString("N");
            user.failures = 0;
            user.code = user.captcha = null;
            MyLog.Log("passport: {0} signed in as {1}", user.mobile, user.uid);
            return new { code = Succeed, msg = "", data = new { user.uid, user.token } };
        }

        public object Answer(string action, NameValueCollection form)
        {
            string mobile = form["mobile"] ?? "";
            User user;
            mobiles.TryGetValue(mobile, out user);
            switch (action)
            {
                case "getCode":
                    if (mobile == "")
                        return Fail(ParamError, "no mobile number");
                    Get(mobile).code = random.Next(1000000).ToString("D6");
                    MyLog.Log("passport: SMS code for {0}: {1}", mobile, Get(mobile).code);
                    return new { code = Succeed, msg = "" };
                case "active":
                    if (user == null || user.code == null || user.code != form["code"])
                        return Fail(Code_Error, "wrong SMS code");
                    return SignIn(user);
                case "login":
                    if (user == null || user.uid == null && user.password == null)
                        return Fail(NotHas_User, "no account for this mobile");
                    bool captchaOk = user.failures < 3 || user.captcha != null && string.Equals(user.captcha, form["captcha"], StringComparison.OrdinalIgnoreCase);
                    user.captcha = null;
                    if (captchaOk && user.password != null && user.password == form["password"])
                        return SignIn(user);
                    return ++user.failures >= 3 ? Fail(Password_Error_More, captchaOk ? "wrong password" : "wrong picture code")
                        : Fail(Password_Error, "wrong password");
                case "fastLogin":
                    user = mobiles.Values.FirstOrDefault(u => u.uid == form["uid"] && u.token != null && u.token == form["token"]);
                    return user == null ? Fail(Login_Fail, "sign in again") : SignIn(user);
            }
            return Fail(ParamError, "no such call");
        }

        public string Captcha(string mobile)
        {
            User user = Get(mobile ?? "");
            user.captcha = new string(Enumerable.Range(0, 4).Select(i => (char)('A' + random.Next(26))).ToArray());
            MyLog.Log("passport: picture code for {0}: {1}", user.mobile, user.captcha);
            return user.captcha;
        }

        public bool Check(string uid, string token)
        {
            return mobiles.Values.Any(u => u.uid == uid && u.token != null && u.token == token);
        }
    }
}
