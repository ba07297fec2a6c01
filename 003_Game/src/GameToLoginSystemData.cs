/*
 * Carries a client's login details; token defaults to null.
 */
namespace Game
{public class GameToLoginData170421
{public string account;
public string exeVersion;
public string resVersion;
public int platformid;
public string systemType;

public string token = null;
}
}
