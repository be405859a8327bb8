/*
 * Provides an authenticated HTTP API over user accounts: listing with filter and paging, lookup,
 * login, password change, admin-only create, edit and delete, per-software project assignment,
 * activity history, and a role-based navigation menu tree. Each action reads or changes entities
 * through the injected unit of work and maps between domain entities and view models with
 * AutoMapper. Write actions make all their entity changes first and then call Complete(true) once,
 * and most use its integer result to choose the response. Admin-only actions first call
 * CallerIsAdmin, which loads the caller's own user record from the GUID held in the request's
 * claims. Login and How are the only actions open to anonymous callers; Login hashes the trimmed
 * password, asks the user service for a token, records it with the caller's IP, then commits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity;
using PMIS.Infrastructure.ViewModels.Athuntication.User;
using PMIS.APIService.HelperClass;
using PMIS.APIService.Models;
using PMIS.APIService.Services;

namespace PMIS.APIService.Controllers.Athuntication
{
    /// <summary>
    /// The class-level Authorize attribute makes every action require an authenticated caller
    /// unless the action carries AllowAnonymous.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    [Authorize]
    public class UserController : Controller
    {
        /// <summary>
        /// Gives access to the user, project, role and menu repositories. Complete(true) commits
        /// the pending changes, and its returned count is checked by the write actions.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only by Login to build the authentication response and its token.
        /// </summary>
        private IUserService _userService;
        /// <summary>
        /// Used to read the caller's remote IP address for the token record and for How.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        public UserController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IUserService userService)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _userService = userService;
            _httpContextAccessor = httpContextAccessor;
        }



        /// <summary>
        /// برگردانندن همه کاربران
        /// </summary>
        /// <param name="HeaderHelper"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {


            // The filter, count, sort and paging steps are chained onto this result, and rows are
            // only materialized by ToList.
            var UserData = _unitofWork.UserExtend.GetAll();
            // A filter counts as absent when it is null, empty or the literal text "null".
            // Otherwise it matches a substring of Name, Family or UserID.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                UserData = UserData.Where(w => w.Name.Contains(HeaderHelper.filter) || w.Family.Contains(HeaderHelper.filter) || w.UserID.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so the pager sees every match.
            // For example, 45 matches with pageSize 10 return 10 rows and a TotalCount of 45.
            var TotalCount = UserData.Count();
            UserData = UserData.OrderBy(o => o.Name);
            // A pageSize of 0 or less returns every row. TakeIndex is the number of rows to skip
            // and is used exactly as sent.
            if (HeaderHelper.pageSize > 0)
            {
                UserData = UserData.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            var AllUser = UserData.ToList();

            return await Task.Run(() =>  Json(new JSonResultAjax<List<PMIS.Infrastructure.ViewModels.Athuntication.User.User>, int>(AllUser, TotalCount)));
        }

        [HttpGet("UserProjects/{UserGUID}/{SoftwareID}")]
        public async Task<IActionResult> UserProjects(Guid UserGUID, int SoftwareID)
        {
            // Returns the GUIDs of the projects linked to this user for the given software.
            List<Guid> _AllUserProject = _unitofWork.UserExtend.GetUserProjects(UserGUID, SoftwareID);


            return await Task.Run(() => Json(_AllUserProject));
        }


        /// <summary>
        /// تعیین پرژه های کاربر
        /// </summary>
        /// <param name="UserProjects"></param>
        /// <returns></returns>
        [HttpPost("ChangeUserProjects")]
        public async Task<IActionResult> UserProjects([FromBody] UserProjects UserProjects)
        {
            // Only an admin caller may reach any of the changes below.
            if (!CallerIsAdmin())
            {
                return await Task.Run(() => BadRequest("تنها مدیرسیستم مجاز به تعریف، ویرایش و حذف کاربران میباشد"));
            }
            // Only links for the requested SoftwareID are replaced. Links for other software are
            // kept, and a null collection starts out empty.
            var UserTmp = _unitofWork.UserExtend.GetByGUID(UserProjects.UserGUID);
            if (UserTmp.UserProjects != null)
            {
                UserTmp.UserProjects = UserTmp.UserProjects.Where(w => w.SoftwareID != UserProjects.SoftwareID).ToList();
            }
            else
            {
                UserTmp.UserProjects = new List<Domain.Entities.Athuntication.UserProject>();
            }
            // Each posted GUID becomes a new link, so an empty list leaves the user with no
            // projects for this software. A GUID listed twice produces two links.
            foreach (var item in UserProjects.ProjectGUIDs)
            {
                var ProjectTMP = _unitofWork.ProjectExtend.GetByGUID(item);

                var UserProjectTMP = new Domain.Entities.Athuntication.UserProject();
                UserProjectTMP.Project = ProjectTMP;
                UserProjectTMP.User= UserTmp ;
                UserProjectTMP.SoftwareID= UserProjects.SoftwareID ;

                UserTmp.UserProjects.Add(UserProjectTMP);
            }

            // One commit covers the removals and all the new links. Its result is not checked, so
            // Ok is returned either way.
            _unitofWork.Complete(true);

            return await Task.Run(() => Ok());
        }



        /// <summary>
        /// دریافت تاریخچه فعالیت های کاربر
        /// </summary>
        /// <returns></returns>
        [HttpGet("UserActivities/{UserGUID}")]
        public async Task<IActionResult> UserActivities(Guid UserGUID, [FromHeader] HeaderHelper HeaderHelper)
        {


            IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity.UserActivity> _AllUserActivities = _unitofWork.UserExtend.GetUserActivities(UserGUID);
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                // The filter here matches only the Description text, using the same absent-filter
                // rule as the user list.
                _AllUserActivities = _AllUserActivities.Where(w => w.Description.Contains(HeaderHelper.filter));
            }
            var TotalCount = _AllUserActivities.Count();

            // Only the column name "Description" sorts by description, and any other value,
            // including none, sorts by gDate. A sortOrder of exactly "asc" sorts ascending, and
            // anything else sorts descending.
            if (HeaderHelper.sortColumnName == "Description")
            {
                if (HeaderHelper.sortOrder == "asc")
                {
                    _AllUserActivities = _AllUserActivities.OrderBy(x => x.Description);
                }
                else
                {
                    _AllUserActivities = _AllUserActivities.OrderByDescending(x => x.Description);
                }
            }
            else
            {
                if (HeaderHelper.sortOrder == "asc")
                {
                    _AllUserActivities = _AllUserActivities.OrderBy(x => x.gDate);
                }
                else
                {
                    _AllUserActivities = _AllUserActivities.OrderByDescending(x => x.gDate);
                }
            }
            // Paging is applied after sorting, so each page is cut from the ordered set.
            // TotalCount still reflects every filtered row.
            if (HeaderHelper.pageSize > 0)
            {
                _AllUserActivities = _AllUserActivities.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            return await Task.Run(() => Json(new JSonResultAjax<List<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity.UserActivity>, int>(_AllUserActivities.ToList(), TotalCount)));


        }


        /// <summary>
        /// برگردانندن کاربری با GUID
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var UserDataTemp = _unitofWork.UserExtend.GetByGUID(GUID);
            var User = _mapper.Map<PMIS.Infrastructure.ViewModels.Athuntication.User.User>(UserDataTemp);
            // The password field is blanked so the stored hash is not sent to the client.
            User.Password = "";

            return await Task.Run(() => Json(User));
        }


        /// <summary>
        /// ورود کاربران به سیستم
        /// </summary>
        /// <param name="Login"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpPost("Login/")]
        public async Task<IActionResult> Login([FromBody] Login Login)
        {

            // The password is trimmed and MD5-hashed, then matched together with the username and
            // SoftwareID. A plain-text password is never compared.
            var _User = _unitofWork.UserExtend.GetByUsernamePassword(Login.Username, MyType.MD5(Login.Password.Trim()),Login.SoftwareID);


            // A failed credential match and a deactivated account return different messages, and
            // the active flag is only checked after a match.
            if (_User is null)
            {
                return await Task.Run(() => BadRequest("نام کاربری یا کلمه عبور اشتباه می باشد لطفا مجددا امتحان کنید"));
            }
            if (!_User.isActive)
            {
                return await Task.Run(() => BadRequest("متاسفم!! نام کاربری توسط مدیر سیستم غیرفعال شده است"));
            }
            // The token is issued with the caller's IP and then stored through InsertToken with
            // the user's GUID and numeric ID. It is pending until Complete commits it.
            AuthenticateResponse User = _userService.Authenticate(_User, this._httpContextAccessor.HttpContext.Connection.RemoteIpAddress.ToString());
             _unitofWork.UserExtend.InsertToken(User.GUID, User.ID, User.token, this._httpContextAccessor.HttpContext.Connection.RemoteIpAddress.ToString());
            // The numeric ID is cleared only after InsertToken has used it, so it does not appear
            // in the JSON returned to the client.
            User.ID = 0;
            _unitofWork.Complete(true);

            return await Task.Run(() => Json(User));
        }


        /// <summary>
        /// Returns the caller's remote IP address as the server sees it, without requiring a login.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("How")]
        public async Task<IActionResult> How()
        {

          
            return await Task.Run(() => Json(this._httpContextAccessor.HttpContext.Connection.RemoteIpAddress.ToString()));
        }



        /// <summary>
        /// تغییر پسورد
        /// </summary>
        /// <param name="UserGUID"></param>
        /// <param name="OldPassword"></param>
        /// <param name="NewPassowrd"></param>
        /// <returns></returns>
        [Authorize]
        [HttpGet("ChangePassword/{UserGUID}/{OldPassword}/{NewPassowrd}")]
        public async Task<IActionResult> ChangePassword(Guid UserGUID, string OldPassword, string NewPassowrd)
        {
            var UserDataTemp = _unitofWork.UserExtend.GetByGUID(UserGUID);
            if (UserDataTemp is null)
            {
                return await Task.Run(() => BadRequest(" خطا در سیستم اوه اوه"));
            }
            // The old password is checked the same way Login checks it: trimmed, then MD5-hashed
            // and compared with the stored hash.
            if (UserDataTemp.Password != MyType.MD5(OldPassword.Trim()))
            {
                return await Task.Run(() => BadRequest(" کلمه عبور قدیمی اشتباه می باشد لطفا مجددا امتحان کنید"));
            }
            UserDataTemp.Password = MyType.MD5(NewPassowrd.Trim());
            // Success requires a commit count of exactly 1. Any other count returns the same
            // message as a wrong old password.
            if (_unitofWork.Complete(true)==1)
            {


                return await Task.Run(() => Ok());
            }

            return await Task.Run(() => BadRequest(" کلمه عبور قدیمی اشتباه می باشد لطفا مجددا امتحان کنید"));
        }

        /// <summary>
        ///  برگردانندن اطلاعات کامل کاربر
        /// </summary>
        /// <param name="UserGUID"></param>
        /// <returns></returns>
        [HttpGet("GetUserInfo/{UserGUID}")]
        public async Task<IActionResult> GetUserInfo(Guid UserGUID)
        {
            var UserDataTemp = _unitofWork.UserExtend.GetByGUID(UserGUID);
            // Unlike Get by GUID, an unknown user here yields BadRequest before any mapping takes
            // place.
            if (UserDataTemp is null)
            {
                return await Task.Run(() => BadRequest(" خطا در سیستم اوه اوه"));
            }
            var UserObj = _mapper.Map<PMIS.Infrastructure.ViewModels.Athuntication.User.User>(UserDataTemp);
            UserObj.Password = "";

            return await Task.Run(() => Json(UserObj));
        }


        // یک کاربر جدید به سیستم اضافه می کند"
        // POST: api/User
        /// <summary>
        /// یک اکانت کاربر جدید تعریف می کند
        /// </summary>
        /// <param name="_User">اطلاعات کاربر</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Athuntication.User.User _User)
        {
            // The checks run in this order: admin caller, model validation, then a duplicate
            // UserID. Each one returns BadRequest before anything is added.
            if (!CallerIsAdmin())
            {
                return await Task.Run(() => BadRequest("تنها مدیرسیستم مجاز به تعریف، ویرایش و حذف کاربران میباشد"));
            }

            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }

            if (_unitofWork.UserExtend.CheckForExist(_User.UserID))
            {
                return await Task.Run(() => BadRequest("این نام کاربری قبلا ثبت شده است"));
            }

            var User = _mapper.Map<Domain.Entities.Athuntication.User>(_User);
            // A fresh GUID is always assigned, replacing any value the mapping copied from the
            // request.
            User.GUID = Guid.NewGuid();
            // The stored password is the MD5 hash of the value from the request.
            User.Password = MyType.MD5(User.Password);


            _unitofWork.Users.Add(User);
            // A commit count of 0 means nothing was saved and returns BadRequest. Otherwise the
            // new user's ID is returned.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Ok(User.ID));
        }
        /// <summary>
        /// یک اکانت کاربر جدید ویرایش می کند
        /// </summary>
        /// <param name="GUID">شماره گویید کاربر</param>
        /// <param name="User">اطلاعات کاربر</param>
        /// <returns></returns>
        /// 

        // PUT: api/User/5
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.Athuntication.User.User User)
        {
            if (!CallerIsAdmin())
            {
                return await Task.Run(() => BadRequest("تنها مدیرسیستم مجاز به تعریف، ویرایش و حذف کاربران میباشد"));
            }
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            string PasswordTMP;
            var _User = _unitofWork.UserExtend.GetByGUID(GUID);

            // The current hash is saved before mapping, because the mapping may overwrite the
            // password field with the incoming value.
            PasswordTMP = _User.Password;

            _mapper.Map(User, _User);
            // A null or empty incoming password restores the saved hash, so editing other fields
            // keeps the old password. A non-empty one stores its MD5 hash.
            if (User.Password != null && User.Password != "" && MyType.MD5(User.Password) != _User.Password)
            {

                _User.Password = MyType.MD5(User.Password);

            }
            else
            {
                _User.Password = PasswordTMP;
            }

            // A commit count of 0 returns BadRequest, and any other count returns the user's ID as
            // JSON.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Json(_User.ID));
        }

        // DELETE: api/User/5
        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            if (!CallerIsAdmin())
            {
                return await Task.Run(() => BadRequest("تنها مدیرسیستم مجاز به تعریف، ویرایش و حذف کاربران میباشد"));
            }

            var User = _unitofWork.UserExtend.GetByGUID(GUID);


            _unitofWork.Users.Remove(User);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            // The ID is read from the removed entity object after the commit.
            return await Task.Run(() => Ok(User.ID));
        }







        /// <summary>
        /// Takes the caller's GUID from the claims principal, loads that user and compares
        /// UserTypeID with the Admin value of UserTypeEnum.
        /// </summary>
        private bool CallerIsAdmin()
        {
            return _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID()).UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin;
        }

        /// <summary>
        /// دریافت منو های نرم  افزار برای کاربر 
        /// </summary>
        /// <param name="UserGUID"></param>
        /// <param name="SoftwareID"></param>
        /// <returns></returns>
        [HttpGet("GetAllForMenu/{UserGUID}/{SoftwareID}")]
        public async Task<IActionResult> GetAllForMenu(Guid UserGUID, int SoftwareID)
        {


            // The user's role IDs within this software select the menus those roles allow, and the
            // tree below is built from that menu list.
            var userTemp = _unitofWork.UserExtend.GetByGUID(UserGUID);
            var UserRoles = _unitofWork.UserRoleExtend.GetUserRoles(userTemp.ID, SoftwareID);
            var SoftwareMenus = _unitofWork.SoftwareMenuExtend.GetByRoleIDSoftwareID(UserRoles, SoftwareID);






            var _NavData = new List<NavData>();

            // Software 1 gets a fixed dashboard entry placed before all groups.
            if (SoftwareID == 1)
            {
                _NavData.Add(new NavData { name = "پروژه ها در یک نگاه", icon = "icon-speedometer", url = "/dashboard", children = null });
            }

            // The groups are the distinct combinations of the five group fields. Anonymous types
            // compare by value, so a group shared by several menus appears once, ordered by its
            // group sort value.
            foreach (var Parrentitem in SoftwareMenus.Select(s => new { s.SoftwareMenuGroupID, s.SoftwareMenuGroupName, s.SoftwareMenuGroupIcon, s.SoftwareMenuGroupRouteURL, s.SoftwareMenuGroupSortedItem }).Distinct().OrderBy(x => x.SoftwareMenuGroupSortedItem))
            {
                NavData NewTMP = new NavData { name = Parrentitem.SoftwareMenuGroupName, icon = Parrentitem.SoftwareMenuGroupIcon, url = Parrentitem.SoftwareMenuGroupRouteURL };
                if (SoftwareMenus.Where(x => x.SoftwareMenuGroupID == Parrentitem.SoftwareMenuGroupID).Count() > 0)
                {

                    // The group's menus become children ordered by SortedItem. They are added to
                    // the list created by the NavData constructor, and each child is a leaf with
                    // null children.
                    foreach (var ChildItem in SoftwareMenus.Where(x => x.SoftwareMenuGroupID == Parrentitem.SoftwareMenuGroupID).OrderBy(x => x.SortedItem))
                    {
                        NewTMP.children.Add(new NavData { name = ChildItem.SoftwareMenuName, icon = ChildItem.Icon, url = ChildItem.RouteURL, children = null });
                    }
                }
                else
                {
                    NewTMP.children = null;
                }
                _NavData.Add(NewTMP);
            }
            // The tree is wrapped in JSonResultAjax without a total count.
            return await Task.Run(() => Json(new JSonResultAjax<List<NavData>>(_NavData)));
        }




    }



    /// <summary>
    /// A node of the navigation tree returned by GetAllForMenu, holding a display name, route URL,
    /// icon, variant and child nodes.
    /// </summary>
    public class NavData
    {
        /// <summary>
        /// Every node starts with an empty child list so that children can be added directly. Leaf
        /// nodes replace it with null.
        /// </summary>
        public NavData()
        {
            children = new List<NavData>();
        }


        public string name { get; set; }
        public string url { get; set; }
        public string icon { get; set; }
        public string variant { get; set; }
        public List<NavData> children { get; set; }
    }
}
