/*
 * Carries a client's login details; token defaults to null. GameToLoginDataV2 is what the client
 * sends the login service (as JSON, its SDK's login parameters in config), and LoginData_V1 the
 * answer: the game server's address, the account and check to verify there, and any update.
 */
using System;
using System.Collections.Generic;

namespace Game
{public class GameToLoginData170421
{public string account;
public string exeVersion;
public string resVersion;
public int platformid;
public string systemType;

public string token = null;
}

[Serializable]
public class KVInfo
{
    public string key;
    public string v;
}

[Serializable]
public class GameToLoginDataV2
{
    public List<KVInfo> config;
    public int platformid;
    public string systemType;
    public string exeVersion;
    public string resVersion;
}

// An empty exeUrl and resUrl mean no update.
[Serializable]
public class DownLoadData
{
    public string exeUrl;
    public string exeVersion;
    public string resUrl;
    public string resVersion;
}

[Serializable]
public class LoginData_V1
{
    public string account;
    public string check;
    public string public_ip;
    public int port;
    public DownLoadData downloadData;
}
}
