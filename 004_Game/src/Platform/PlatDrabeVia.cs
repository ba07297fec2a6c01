/*
 * Logs in through a token-based fast login, falling back to a password login screen. A loading UI
 * opens first; if a saved uid and token exist and FastLogin returns a result with no error, the
 * new token and uid are saved and the loading UI closes. Any other outcome, including an
 * exception, closes the loading UI and opens the "HuJiaoPwdLogin" screen. ChangeAccount clears the
 * saved data first and skips the fast path, so it always ends on that screen.
 */
namespace Game.Platform
{
public class PlatDrabeVia : IPlatformSDK
{
    Game.UI.LoadHandel autoLoginHandle;

    public override  void SdkInit(Platform_TableItem plat)
    {
        base.SdkInit(plat);
    }

    public override void ChangeAccount()
    { 
        Singleton<DrabeViaTool>.singleton.ClearLoginSaveData();
        // Passing false skips the saved-token attempt even if one were present.
        Login(false);
    }
 
	void CloseLoading()
	{
        if (autoLoginHandle != null)
			autoLoginHandle.Close();
            autoLoginHandle = null;
	}
    public override void SdkLogin()
    {
        Login(true);
    }
    public override void ClearFastLogin()
    {
        base.ClearFastLogin();
        Singleton<DrabeViaTool>.singleton.ClearLoginSaveData();
    }
    #region private

    void Login(bool isFastLogin)
    {
        MyLog.Log("drabevia plat sdk login");
        string token = string.Empty, uid = string.Empty;
        string error = string.Empty, error_description = string.Empty;
        // An existing handle is reused, so a second login attempt does not stack another loading
        // screen.
        if (autoLoginHandle == null)
            autoLoginHandle = Singleton<Game.UI.LoadingUIMgr>.singleton.Open();

        try { 
            // The ref arguments receive the saved uid and token only when GetLastToken returns
            // true; otherwise they keep their empty defaults.
            if (isFastLogin && Singleton<DrabeViaTool>.singleton.GetLastToken(ref uid,ref token)){
                var tokenResult = Singleton<DrabeViaTool>.singleton.FastLogin(uid, token, ref error, ref error_description);
                // The result must be non-null and the error text empty; a result with an error
                // message still falls through to the password screen.
                if (tokenResult != null && string.IsNullOrEmpty(error)){
                    Singleton<DrabeViaTool>.singleton.SaveLoginData(tokenResult.token, tokenResult.uid);
                    CloseLoading();
                    return;
                }
            }
        }
        catch (System.Exception ex)
        {
            // A failing fast login is logged and then treated like a missing token.
            MyLog.LogError("AutoLogin error={0}", ex.Message);
        }

		CloseLoading();
        Singleton<Game.UI.UIMgr>.singleton.Open("HuJiaoPwdLogin", null);
    }

	#endregion
    public override void OnEvent(string _e, string p1)
    {
    }

    public override bool IsWechatInstalled()
    {
        // Always false on this platform.
        return false;
    }
}
}
