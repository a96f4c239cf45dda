// Stand-in for Telerik's Kendo.Mvc (Kendo UI for ASP.NET MVC), which no registry here serves:
// ToDataSourceResult sorts, counts the total, then pages. No filter, group or aggregates.
using System;
using System.Collections.Generic;
using System.Linq;
using Kendo.Mvc.UI;

namespace Kendo.Mvc.Extensions
{
    public static class QueryableExtensions
    {
        public static DataSourceResult ToDataSourceResult<T>(this IEnumerable<T> enumerable, DataSourceRequest request)
        {
            IOrderedEnumerable<T> sorted = null;
            foreach (var sort in request.Sorts)
            {
                var property = typeof(T).GetProperty(sort.Member);
                Func<T, object> key = item => property.GetValue(item, null);
                sorted = sorted == null
                    ? (sort.Descending ? enumerable.OrderByDescending(key) : enumerable.OrderBy(key))
                    : (sort.Descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }
            var items = (sorted ?? enumerable).ToList();
            var page = request.PageSize > 0 ? items.Skip((request.Page - 1) * request.PageSize).Take(request.PageSize) : items;
            return new DataSourceResult { Data = page.ToList(), Total = items.Count };
        }
    }
}
