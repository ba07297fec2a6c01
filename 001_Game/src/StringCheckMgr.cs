/*
 * Filters text with two character tries: one for blocked words and one for allowed words. Words go
 * in through addStr or addChar. findBlockEnd walks the trie from one position in the text and
 * gives the end of the longest word it matches. is_black walks the text, and at each position an
 * allowed match wins and is skipped over whole before blocked words are tested.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One trie node; the root holds no character and each child edge is one character of a word.
    /// </summary>
    public class StringCheckBlockNode
    {
        /// <summary>
        /// True when the path from the root to this node spells a complete word.
        /// </summary>
        private bool mIsEndChar;
        private Dictionary<char,StringCheckBlockNode> mChildren;

        public StringCheckBlockNode()
        {
            this.mChildren = new Dictionary<char, StringCheckBlockNode>();
        }
        /// <summary>
        /// Adds c as a one-character word, also when longer words already start with c.
        /// </summary>
        public void addChar(char c)
        {
            StringCheckBlockNode node;
            if (this.mChildren.TryGetValue(c, out node) == false)
            {
                node = new StringCheckBlockNode();
                this.mChildren.Add(c, node);
            }
            node.mIsEndChar = true;
        }
        public void addStr(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return;
            }
            char[] strArray = strValue.ToCharArray();
            StringCheckBlockNode node = this;
            foreach (var item in strArray)
            {
                StringCheckBlockNode tempNode;
                if (node.mChildren.TryGetValue(item, out tempNode) == false)
                {
                    tempNode = new StringCheckBlockNode();
                    node.mChildren.Add(item, tempNode);
                }
                node = tempNode;
            }
            node.mIsEndChar = true;
        }
        /// <summary>
        /// Returns true when a blocked word starts at any position; allowed words are not
        /// considered here.
        /// </summary>
        public bool hasBlockSring(string strValue)
        {
            int nLength = strValue.Length - 1;
            for (int i = 0; i <= nLength; ++i)
            {
                int end = this.findBlockEnd(strValue, i);
                if (end != i)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the index just past the longest word that starts at _index, or _index itself
        /// when no word matches. For words "ab" and "abcd" in "xabcde" from index 1, the match
        /// passes 'b' (end 3), then 'd' (end 5), and the method returns 5.
        /// </summary>
        public int findBlockEnd(string str, int _index)
        {
            int nEnd = _index;
            if (this.mChildren.Count == 0)
            {
                return nEnd;
            }
            StringCheckBlockNode node = this;
            int nLength = str.Length;
            for (int i = _index; i < nLength; ++i)
            {
                // The out variable reuses node, so each step moves one level down, and a missing
                // child ends the walk.
                if (!node.mChildren.TryGetValue(str[i], out node))
                {
                    break;
                }
                if (node.mIsEndChar)
                {
                    nEnd = i + 1;
                }
            }
            return nEnd;
        }
    }


    public class StringCheckMgr
    {
        private StringCheckBlockNode mBlackNode;
        private StringCheckBlockNode mWhiteNode;

        public StringCheckMgr()
        {
            this.mBlackNode = new StringCheckBlockNode();
            this.mWhiteNode = new StringCheckBlockNode();
        }
        public void addBlackStr(string strValue)
        {
            this.mBlackNode.addStr(strValue);
        }
        public void addBlackChar(char cValue)
        {
            this.mBlackNode.addChar(cValue);
        }
        public void addWhiteStr(string strValue)
        {
            this.mWhiteNode.addStr(strValue);
        }
        /// <summary>
        /// With allowed word "class" and blocked word "ass", "classy" skips positions 0 to 4 as
        /// allowed, then finds nothing at 'y' and returns false. The text "ass" alone returns true.
        /// </summary>
        public bool is_black(string strValue)
        {
            int nIndex = 0;
            while (nIndex < strValue.Length)
            {
                int white_end = this.mWhiteNode.findBlockEnd(strValue, nIndex);
                if (white_end != nIndex)
                {
                    nIndex = white_end;
                }
                else
                {
                    int nbegin = this.mBlackNode.findBlockEnd(strValue, nIndex);
                    if (nbegin != nIndex)
                    {
                        return true;
                    }
                    ++nIndex;
                }
            }
            return false;
        }

        /// <summary>
        /// The range is inclusive at both ends; for example, 48 to 57 blocks the ten digit
        /// characters '0' to '9'.
        /// </summary>
        public void AddBlackChars(int start, int end)
        {
            for (int i = start; i <= end; i++)
            {
                this.addBlackChar((char)i);
            }

        }

    }
}
