/*
 * Sign-in reply filled by UserService.Authenticate: user ID, GUID and signed token.
 */
using System;

namespace PMIS.APIService.Models
{
    public class AuthenticateResponse
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string token { get; set; }
    }
}
