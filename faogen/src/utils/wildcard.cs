namespace utils
{
    //////////////////////////////////////////////////////////////////////
    // wildcard class
    //////////////////////////////////////////////////////////////////////
    public class wildcard
    {
        // pattern matching algorithm from
        // http://www.codeproject.com/string/wildcmp.asp?df=100&forumid=930&exp=0&select=34094
        //
        // test if a string is an exact or wildcarded match  to the source  string
        // pattern: a *  matches any number  of characters, ? matches'  a single character
        //
        // the recursive algorithm was a bit too slow for this app, so it was
        // rewritten as a non-recursive algorithm.

        public static bool match(string pattern,    // pattern/template
                                 string s)          // string to be checked
        {
            // position within s we are trying to match against
            int si = 0;
            // position within pattern
            int pi = 0;

            // match plain characters and '?' up to the first asterisk
            for (; si < s.Length && (pi < pattern.Length && pattern[pi] != '*'); si++, pi++)
            {
                // '?' accepts any one character here; anything else must match exactly, case
                // included.
                if (pattern[pi] != '?' && pattern[pi] != s[si])
                {
                    return false;
                }
            }

            // pattern without asterisk: both must have the same length
            if (pi == pattern.Length)
            {
                // No asterisk means a fixed-length match. For example, "a?c" against "abcd" stops
                // with pi at 3 and returns false because 4 != 3. A null pattern or s throws before
                // reaching this point.
                return s.Length == pattern.Length;
            }

            // position within s to retry from after a mismatch
            int si_next = 0;
            // position within pattern right after the last asterisk
            int pi_star = 0;

            // This loop is only entered when pattern[pi] is '*', so the first pass always sets
            // pi_star and si_next before any mismatch uses them.
            while (si < s.Length)
            {
                if (pi < pattern.Length && pattern[pi] == '*')
                {
                    // skip the asterisk and save the positions for backtracking
                    pi++;
                    pi_star = pi;
                    // Each retry starts one character later than the last. For example, "*b"
                    // against "ab" first tries the star as empty, fails on 'a', then retries from
                    // 'b'.
                    si_next = si + 1;
                }
                else
                {
                    if (pi < pattern.Length)
                    {
                        if (pattern[pi] == '?' || pattern[pi] == s[si])
                        {
                            pi++;
                            si++;
                            continue;
                        }
                    }

                    // mismatch: let the last asterisk swallow one more character
                    pi = pi_star;
                    si = si_next++;
                }
            }

            /* only wildcards left over */
            for (; pi < pattern.Length && pattern[pi] == '*'; pi++)
            {
            }
            // Trailing asterisks match the empty rest, so "ab*" matches "ab" and "*" matches "".
            return pi >= pattern.Length;
        }
    }
}
