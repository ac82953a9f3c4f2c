/*
 * Registers five service interfaces against their implementations in one Unity container when the
 * application starts, then uses that container before each page handler runs so pages receive
 * their services.
 */
using System;
using System.Web;
using System.Web.UI;
using Unity;

namespace UI.tsbReports.Web
{
    /// <summary>
    /// The start: the Unity container with each service, and the pages' [Dependency] properties
    /// filled from it before their events run.
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        /// Shared by every request; set once in Application_Start, which must run before any
        /// BuildUp.
        /// </summary>
        private static IUnityContainer _container;

        protected void Application_Start(object sender, EventArgs e)
        {
            _container = new UnityContainer()
                .RegisterType<codDepartNameT.Interface.Service.IcodDepartNameService, codDepartNameT.Service.codDepartNameService>()
                .RegisterType<codOutlayCodeT.Interface.Service.IcodOutlayCodeService, codOutlayCodeT.Service.codOutlayCodeService>()
                .RegisterType<codPlanCodeT.Interface.Service.IcodPlanCodeService, codPlanCodeT.Service.codPlanCodeService>()
                .RegisterType<tsbCityT.Interface.Service.ItsbCityService, tsbCityT.Service.tsbCityService>()
                .RegisterType<tsbPayeeRoleT.Interface.Service.ItsbPayeeRoleService, tsbPayeeRoleT.Service.tsbPayeeRoleService>();
        }

        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            // Handlers that are not pages are skipped.
            Page page = Context.Handler as Page;
            // The page's runtime type is passed so that injectable properties on its derived class
            // are found.
            if (page != null)
                _container.BuildUp(page.GetType(), page);
        }
    }
}
