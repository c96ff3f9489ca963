/*
 * Carries sign-up input as a sealed record, so two instances compare equal when all eight
 * properties match by value.
 */
namespace WelnoFen.Data.Domain.Modules.Account
{
    public sealed record SignUp
    {
        public string Email { get; set; }
        /// <summary>
        /// Password is stored as given; nothing here hashes it.
        /// </summary>
        public string Password { get; set; }
        public string Sector { get; set; }
        public string GivenName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public bool Newsletter { get; set; }
        public int Lcid { get; set; }
    }
}
