using PMIS.APIService.Models;
using PMIS.Domain.Models;
using PMIS.Infrastructure.Services;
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
