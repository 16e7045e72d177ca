/*
 * Checks user input against anchored regular expressions and returns true only on a full match.
 * Every checker returns false for null, and the first four also reject the empty string.
 */
using System.Text.RegularExpressions;

/// <summary>
/// 输入格式检查
/// </summary>
public static class ConvertManager
{
    /// <summary>
    /// 用户名：6-16位字母、数字或下划线
    /// </summary>
    public static bool IsTypeOfUsername(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[A-Za-z0-9_]{6,16}$");
    }

    /// <summary>
    /// 密码：6-16位字母或数字
    /// </summary>
    public static bool IsTypeOfPassword(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[A-Za-z0-9]{6,16}$");
    }

    /// <summary>
    /// 昵称：1-12个汉字、字母、数字或下划线（不能有空格、逗号、引号：排行数据按这些字符拆分）
    /// </summary>
    public static bool IsTypeOfNickname(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[\u4e00-\u9fa5A-Za-z0-9_]{1,12}$");
    }

    /// <summary>
    /// 手机号：11位，1开头
    /// </summary>
    public static bool IsTypeOfPhoneNum(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^1[3-9][0-9]{9}$");
    }

    /// <summary>
    /// 留言：最多50个字，不能有换行等控制字符和表情
    /// </summary>
    public static bool IsTypeOfMessageBoard(string str)
    {
        // Length counts UTF-16 code units, so an empty string passes and 51 characters fail.
        if (str == null || str.Length > 50)
        {
            return false;
        }
        // Rejects control characters such as line breaks, and surrogate code units, which excludes
        // emoji outside the basic plane.
        return !Regex.IsMatch(str, @"[\p{Cc}\p{Cs}]");
    }
}
