using System;
using System.Security.Claims;

namespace PMIS.APIService.HelperClass
{
    public static class UserClaims
    {
        // the GUID of the signed-in user, from the token that Login issued
        public static Guid GetUserGUID(this ClaimsPrincipal User)
        {
            return Guid.Parse(User.FindFirst(ClaimTypes.NameIdentifier).Value);
        }
    }
}
