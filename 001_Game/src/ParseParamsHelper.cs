/*
 * Turns command-line tokens into key/value pairs stored in the inherited dictionary, so
 * ConfigHelper's typed readers can query them. A token that starts with the prefix becomes a key.
 * The next token becomes its value unless it also starts with the prefix or the list ends, in
 * which case the key gets an empty value. The raw array stays available through args.
 */
using System;

namespace Game
{
    //参数解析
    public class ParseParamsHelper: ConfigHelper
    {
        public ParseParamsHelper(string paramSplit,string[] _args)
        {
            this.args = _args;
            int nLength = _args.Length;
            for (int i = 0; i < nLength; ++i)
            {
                string str = _args[i];
                if (str.StartsWith(paramSplit))
                {//处理参数
                    //检查下一个参数情况
                    if (i + 1 < nLength)
                    {
                        string strNext = _args[i + 1];
                        // For example, with prefix "-" the tokens "-port 80 -debug" give port =
                        // "80" and debug = "".
                        if (strNext.StartsWith(paramSplit) == false)
                        {
                            // Dictionary.Add throws ArgumentException if the same key appears
                            // twice, so a repeated option aborts construction.
                            this.mParamDic.Add(str.Substring(paramSplit.Length, (str.Length - paramSplit.Length)), strNext);
                            i++;//跳过下一个参数
                        }
                        else
                        {//添加空的参数
                            this.mParamDic.Add(str.Substring(paramSplit.Length, (str.Length - paramSplit.Length)), string.Empty);
                        }
                    }
                    else
                    {
                        this.mParamDic.Add(str.Substring(paramSplit.Length, (str.Length - paramSplit.Length)), string.Empty);
                    }
                }
                else
                {
                    // Stray tokens that follow a key which already has a value are dropped here
                    // but remain in args.
                    continue;//无法处理的参数跳过
                }
            }
        }

        public string[] args
        {
            get;
            protected set;
        }
    }
}
