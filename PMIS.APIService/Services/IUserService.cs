/*
 * Contract for authenticating a user along with the caller's IP address, and for mapping a token
 * string to a Guid.
 */
using PMIS.APIService.Models;
using PMIS.Infrastructure.ViewModels.Athuntication.User;
using System;

namespace PMIS.APIService.Services
{
    public interface IUserService
    {
        AuthenticateResponse Authenticate(Infrastructure.ViewModels.Athuntication.User.User model, string IPAddress);
        Guid CheckToken(string token);
    }
}
