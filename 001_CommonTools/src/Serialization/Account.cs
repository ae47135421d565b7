using System;

namespace CommonTools.Serialization
{
    /// <summary>
    /// One serialized account, an Account element under Accounts.
    /// </summary>
    [Serializable]
    public class Account
    {
    }
}
