/*
 * Plain data holder for a name, master ID, initial, cover photo and PV value, carrying the LINQ to
 * SQL Table attribute.
 */
using System.Data.Linq.Mapping;

namespace TorneFen.Phone.Model
{
    [Table]
    public class CarMaster
    {
        public string Name { get; set; }
        public int MasterID { get; set; }
        public string Initial { get; set; }
        public string CoverPhoto { get; set; }
        public int PV { get; set; }
    }
}
