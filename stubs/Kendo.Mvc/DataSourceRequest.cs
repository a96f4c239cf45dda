// Stand-in for Telerik's Kendo.Mvc (Kendo UI for ASP.NET MVC), which no registry here serves: only what HomeController
// uses. It binds page, pageSize and sort ("Field-asc~Field-desc"); filter, group and aggregates are left out.
using System;
using System.Collections;
using System.Collections.Generic;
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
        public bool Descending { get; set; }
    }

    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
    }

    public class DataSourceRequestAttribute : CustomModelBinderAttribute, IModelBinder
    {
        public override IModelBinder GetBinder()
        {
            return this;
        }

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            Func<string, string> value = key => bindingContext.ValueProvider.GetValue(key)?.AttemptedValue;
            int.TryParse(value("page"), out var page);
            int.TryParse(value("pageSize"), out var pageSize);
            var sorts = (value("sort") ?? "").Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(sort => new SortDescriptor { Member = sort.Substring(0, sort.LastIndexOf('-')), Descending = sort.EndsWith("-desc") });
            return new DataSourceRequest { Page = page, PageSize = pageSize, Sorts = sorts.ToList() };
        }
    }
}
