/*
 * Static character and length checks for form input. Each per-character loop returns false at the
 * first bad character, so an empty string passes those checks and only a length check rejects it.
 */
using UnityEngine;

public static class StringChecker
{
    public static bool IsAlphabetical(string input)
    {
        char[] chars = input.ToCharArray();
        foreach(char c in chars)
        {
            // char.IsLetter accepts any Unicode letter, not only A to Z.
            if (!char.IsLetter(c))
                return false;
        }
        return true;
    }

    public static bool IsAlphanumeric(string input)
    {
        char[] chars = input.ToCharArray();
        foreach(char c in chars)
        {
            if (!char.IsLetter(c) && !char.IsNumber(c))
                return false;
        }
        return true;
    }

    public static bool IsPasswordChar(string input)
    {
        char[] chars = input.ToCharArray();
        foreach(char c in chars)
        {
            if (!PassChar(c))
                return false;
        }
        return true;
    }

    /// <summary>
    /// '!' to '~' covers printable ASCII without the space, codes 33 to 126.
    /// </summary>
    public static bool PassChar(char input)
    {
        if ('!' <= input && input <= '~')
            return true;
        else
            return false;
    }

    public static bool IsEmail(string input)
    {
        /*
         *  A valid email (user@somewhere.com) should have at least one character (any) in the username
         *  and in the domain.
         *  The domain suffix also may only be letters and periods.
         */

        string name = string.Empty;
        string domain = string.Empty;
        string suf = string.Empty;
        bool foundAt = false;
        bool foundPeriod = false;
        char[] chars = input.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            if (!foundAt && chars[i].Equals('@'))
                foundAt = true;
            else if (!foundPeriod && chars[i].Equals('.'))
                foundPeriod = true;
            else if (!foundAt && !foundPeriod && (char.IsLetter(chars[i]) || char.IsNumber(chars[i])))
                name += chars[i];
            else if (foundAt && !foundPeriod && (char.IsLetter(chars[i]) || char.IsNumber(chars[i])))
                domain += chars[i];
            else if (foundAt && foundPeriod && (char.IsLetter(chars[i]) || chars[i].Equals('.')))
                suf += chars[i];
            else
                return false;
        }
        if (foundAt && foundPeriod && name.Length > 0 && domain.Length > 0)
            return true;
        else
            return false;

    }

    /// <summary>
    /// Both bounds are inclusive, and a null input throws.
    /// </summary>
    public static bool CheckLengthInclusive(string input, int min, int max)
    {
        char[] charArr = input.ToCharArray();
        int len = charArr.Length;
        if (len < min || len > max)
            return false;
        return true;
    }

}
