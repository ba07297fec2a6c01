/*
 * What the client keeps about itself between runs (PersonalData.txt): the big version its
 * downloaded resources belong to and the resource version in use (empty: the built-in resources).
 */
using System;

namespace Game
{
    [Serializable]
    public class PersonalInfo
    {
        public string BigVersionName = string.Empty;
        public string mVersion = string.Empty;
    }
}
