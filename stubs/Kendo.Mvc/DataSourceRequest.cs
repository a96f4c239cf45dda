// Stand-in for Telerik's Kendo.Mvc (Kendo UI for ASP.NET MVC), which no registry here serves:
// only the request, its model binder and the result that HomeController uses. No filter, group or aggregates.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Kendo.Mvc.UI
{
    public class DataSourceRequest
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public IList<SortDescriptor> Sorts { get; set; }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }

    // Binds a data-source request from the fields a Kendo grid sends: page, pageSize and sort ("Field-asc~Field-desc").
    public class DataSourceRequestAttribute : CustomModelBinderAttribute, IModelBinder
    {
        public override IModelBinder GetBinder()
        {
            return this;
        }

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            int page, pageSize;
            int.TryParse(Value(bindingContext, "page"), out page);
            int.TryParse(Value(bindingContext, "pageSize"), out pageSize);
            var sorts = (Value(bindingContext, "sort") ?? "").Split(new[] { '~' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(sort => new SortDescriptor
                {
                    Member = sort.Substring(0, sort.LastIndexOf('-')),
                    SortDirection = sort.EndsWith("-desc") ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            return new DataSourceRequest { Page = page, PageSize = pageSize, Sorts = sorts.ToList() };
        }

        private static string Value(ModelBindingContext bindingContext, string key)
        {
            var result = bindingContext.ValueProvider.GetValue(key);
            return result == null ? null : result.AttemptedValue;
        }
    }
}
