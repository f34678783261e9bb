/*
 * Takes a one-time snapshot of a logged-in user, converting an EApi.User record into get-only
 * properties.
 */
using System;

namespace DeloProvider
{
    public sealed class LoggedUser
    {
        #region Ctor

        internal LoggedUser(EApi.User user)
        {
            // A null user leaves every property at its default, so Isn is 0 and the strings are
            // null.
            if (user != null) {
                Isn = Convert.ToInt32(user.Isn);
                Login = Convert.ToString(user.Id);
                Name = Convert.ToString(user.Name);
                // Depart becomes "-" when the converted value is null.
                Depart = Convert.ToString(user.Depart) ?? "-";
            }
        }

        #endregion

        #region Props

        public int Isn { get; }

        public string Login { get; }

        public string Name { get; }

        public string Depart { get; }

        #endregion
    }
} // namespace
