/*
 * Holds a lazily created single instance. The first read of instance builds it and runs init,
 * which has an empty body, and later reads return that same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class AnchorMgr
{
    static AnchorMgr _instance;
    static public AnchorMgr instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new AnchorMgr();
                _instance.init();
                return _instance;
            }

            return _instance;
        }
    }

    public void init()
    {

    }
}

}
