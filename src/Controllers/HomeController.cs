/*
 * Serves the sandbox page and the JSON endpoints its Kendo widgets call. Every action reads or
 * writes the static SettingsModel, so a customer or plant chosen by one request is what the next
 * request, from any client, sees. Index re-runs Initialize and copies the result into a UserModel.
 * GetUserPowerPlants then changes the active customer, and UpdatePlantSelection changes the active
 * plant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using KendoSandbox.Models;
using System.Threading;

namespace KendoSandbox.Controllers
{
    public class HomeController : Controller
    {

        public ActionResult Template()
        {
            ViewBag.Message = "Kendo Sandbox !";
            return View();
        }

        public ActionResult Index()
        {
            // Resets the static lists before the snapshot, because UserModel's constructor copies
            // whatever SettingsModel holds at that moment.
            SettingsModel.Initialize();
            var model = new UserModel();
            return View(model);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public JsonResult GetUserPowerPlants(Guid? id)
        {
            // Passing an id makes that customer the active one as a side effect. ToList turns the
            // dictionary into key/value pairs for serialization.
            var values = SettingsModel.GetUserPvPlants(id).ToList();
            var result = new JsonResult
                {
                    Data = values,
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };

            //testing delay
            Thread.Sleep(3000);
            return result;
        }

        [HttpPost]
        public ActionResult UpdatePlantSelection(Guid powerPlantId)
        {
            SettingsModel.PowerplantId = powerPlantId;
            //testing delay
            Thread.Sleep(3000);
            // MVC treats a null result as an empty response.
            return null;
        }

        public ActionResult FetchInverterData([DataSourceRequest] DataSourceRequest request)
        {
            var inverters = new List<InverterModel>();
            inverters.Add(new InverterModel
            {
                InverterId = Guid.NewGuid(),
                Company = "Telerik",
                Url = "www.telerik.com"
            });
            inverters.Add(new InverterModel
            {
                InverterId = Guid.NewGuid(),
                Company = "Microsoft",
            });
            inverters.Add(new InverterModel
            {
                InverterId = Guid.NewGuid(),
                Company = "Localhost",
                Url = "196.168.0.1"
            });
            // Applies the grid request's paging, sorting and filtering to the in-memory list.
            var result = inverters.ToDataSourceResult(request);
            return Json(result);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post)]
        public ActionResult DeleteItem(Guid inverterId)
        {
            return Json(true, JsonRequestBehavior.AllowGet);
        }
        


    }
}
