/*
 * Builds and runs the web API. It registers the database context, unit of work, user service,
 * AutoMapper, CORS and JWT bearer sign-in, then creates configured folders and the database before
 * serving controllers. The bearer scheme validates with the same key and parameters that
 * UserService uses to sign, and both come from AppSettings:Secret.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Linq;
using PMIS.APIService;
using PMIS.APIService.Services;
using PMIS.Domain;
using PMIS.Domain.Repository;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<PMISDBContext>();
builder.Services.AddScoped<IUnitOfWork, UnitOfWork>();
builder.Services.AddScoped<IUserService, UserService>();
builder.Services.AddAutoMapper(cfg => cfg.AddProfile<MappingProfile>());
builder.Services.AddHttpContextAccessor();
builder.Services.AddCors(o => o.AddPolicy("PMISPolicy", p => p.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader()));
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(o => o.TokenValidationParameters = UserService.ValidationParameters(UserService.SigningKey(builder.Configuration)));
builder.Services.AddControllers();

var app = builder.Build();
// Only relative folder values are created, resolved against the working directory; a value
// starting with a slash is skipped, and each child must carry a string value for StartsWith to
// run.
foreach (var folder in builder.Configuration.GetSection("FoldersPath").GetChildren().Where(f => !f.Value.StartsWith("/")))
{
    Directory.CreateDirectory(folder.Value);
}
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<PMISDBContext>().Database.EnsureCreated();
}
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program { }
