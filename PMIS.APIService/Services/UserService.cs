/*
 * Issues and checks HMAC-SHA256 signed JWTs whose single claim is the user's GUID. The static
 * SigningKey and ValidationParameters are shared with Program's bearer setup, so a token made by
 * Authenticate passes both CheckToken and the middleware.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using PMIS.APIService.Models;

namespace PMIS.APIService.Services
{
    public class UserService : IUserService
    {
        private readonly SymmetricSecurityKey _key;

        public UserService(IConfiguration config)
        {
            _key = SigningKey(config);
        }

        /// <summary>
        /// The key is the UTF-8 bytes of AppSettings:Secret, so that setting must exist wherever
        /// tokens are made or checked.
        /// </summary>
        public static SymmetricSecurityKey SigningKey(IConfiguration config)
        {
            return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["AppSettings:Secret"]));
        }

        /// <summary>
        /// model.GUID must have a value, because .Value on a null GUID throws. The token expires
        /// one UTC day after it is issued.
        /// </summary>
        public AuthenticateResponse Authenticate(Infrastructure.ViewModels.Athuntication.User.User model, string IPAddress)
        {
            var descriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, model.GUID.Value.ToString()) }),
                Expires = DateTime.UtcNow.AddDays(1),
                SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.HmacSha256Signature)
            };
            var handler = new JwtSecurityTokenHandler();
            return new AuthenticateResponse { ID = model.ID, GUID = model.GUID.Value, token = handler.WriteToken(handler.CreateToken(descriptor)) };
        }

        public Guid CheckToken(string token)
        {
            try
            {
                var principal = new JwtSecurityTokenHandler().ValidateToken(token, ValidationParameters(_key), out _);
                return Guid.Parse(principal.FindFirst(ClaimTypes.NameIdentifier).Value);
            }
            catch (Exception)
            {
                // Any failure gives Guid.Empty instead of an exception, including a bad signature,
                // an expired token, or a missing or non-GUID claim. Callers must therefore compare
                // the result against Guid.Empty.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Issuer and audience checks are off, so any unexpired token signed with this key is
        /// accepted.
        /// </summary>
        public static TokenValidationParameters ValidationParameters(SymmetricSecurityKey key)
        {
            return new TokenValidationParameters
            {
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = key,
                ValidateIssuer = false,
                ValidateAudience = false
            };
        }
    }
}
