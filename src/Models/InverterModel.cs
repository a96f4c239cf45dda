/*
 * Holds one inverter row that FetchInverterData serializes for the grid.
 */
using System;
using System.Web;

namespace KendoSandbox.Models
{
    public class InverterModel
    {
        public Guid InverterId { get; set; }
        public string Company { get; set; }
        public string Url { get; set; }
    }
}
