/*
 * A MonoBehaviour whose public Awake callback has an empty body.
 */
using UnityEngine;

namespace Game
{
    public class ChackGameMain : MonoBehaviour
    {


        public void Awake()
        {
          
        }
    }
}
