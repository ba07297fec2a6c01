/*
 * Declares plain data structs for login and version exchange, plus enums for player-creation
 * results, server load, team-entry results and player skills.
 */
using System.CodeDom.Compiler;
using ProtoBuf;

namespace Game
{
#region struct 
[ProtoContract]
public struct LoginData
{
	public string addr;
	public string exeVersion;
	public string resVersion;
	public string exeUrl;
	public string resUrl;
}
#endregion

#region struct 
public struct GameToLoginData
{
	public string account;
	public string exeVersion;
	public string resVersion;
	public int platform;
}
public enum eCreatePlayerResult 
{
	Success = 0,
	Fail = 1,
	SameName = 2,
	LengthError = 3,
	HaveBlack = 4,
	ServerIDEror = 5,
}
public enum eServerState 
{
	Smooth = 1,
	Hot = 2,
	Crowd = 3,
}
public enum EnterTeamResult
{
    None = 0,
    NotFindTeam = 1,
    PassError = 2,
    HasStart = 3,
    HasFull = 4,
    Succeed = 5,
}

public	enum PlayerSkill
{
	Vote,//投票
	Kill,//击杀
	Seer,
	Save,
	Drug,
	DeadKill,
	Defene,
	PoliceVote,
	/// <summary>
	/// Members take implicit values counting up from zero, so Vote is 0 and Badge is 8; reordering
	/// them changes those numbers.
	/// </summary>
	Badge,
};
#endregion
}
