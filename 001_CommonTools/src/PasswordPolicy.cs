using System.Text.RegularExpressions;

namespace CommonTools
{
    /// <summary>
    /// This class just check for the password plolicy, It does not check for the password format.
    /// 
    /// Password complexity depends on score
    /// 
    /// </summary>
    public class PasswordPolicy
    {

        /// <summary>
        /// Password complexity depends on score
        /// </summary>
        public enum PasswordScore
        {
            Blank = 0,
            VeryWeak = 1,
            Weak = 2,
            Medium = 3,
            Strong = 4,
            VeryStrong = 5
        }

        /// <summary>
        /// Check the strength of the user's password
        /// </summary>
        /// <param name="password">The password to check</param>
        public static PasswordScore CheckStrength(string password)
        {
            int score = 0;

            if (password.Length < 1)
                return PasswordScore.Blank;
            // Passwords shorter than 5 characters stop here, before any character class is
            // counted.
            if (password.Length < 5)
                return PasswordScore.VeryWeak;
            // A length of 8 and of 12 characters and each character class below add one point, so
            // the score ranges from 0 to 5. A password that scores no point is still VeryWeak.
            if (password.Length >= 8)
                score++;
            if (password.Length >= 12)
                score++;
            // With ECMAScript matching, \d matches ASCII digits only.
            if (Regex.Match(password, @"\d+", RegexOptions.ECMAScript).Success)
                score++;
            if (Regex.Match(password, @"[a-z]", RegexOptions.ECMAScript).Success &&
                Regex.Match(password, @"[A-Z]", RegexOptions.ECMAScript).Success)
                score++;
            if (Regex.Match(password, @"[!@#$%^&*?_\~\-£()]", RegexOptions.ECMAScript).Success)
                score++;

            return (PasswordScore)System.Math.Max(score, (int)PasswordScore.VeryWeak);
        }

    }
}
