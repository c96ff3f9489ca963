/*
 * Mutable user profile with identity, contact, name and sector fields; every string starts null.
 */
namespace WelnoFen.Data.Domain.Modules.Account;
public class UserInfo
    {
        public string LdapId { get; set; }
        public string UserImageId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool EmailVerified { get; set; }
        public string Sector { get; set; }
        public string GivenName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// Leaves EmailVerified false and every string null.
        /// </summary>
        public UserInfo() { }


        /// <summary>
        /// Sets only EmailVerified; all other properties stay null until assigned.
        /// </summary>
        public UserInfo(bool emailVerified) => EmailVerified = emailVerified;

    }
