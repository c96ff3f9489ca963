/*
 * Describes one product line in an inquiry. Both images travel as Base64 text rather than bytes,
 * and Count gives the quantity.
 */
namespace WelnoFen.Data.Domain.Modules.Leads
{
    public class ProductDto
    {
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }

        public string ProductImageBase64 { get; set; }
        public string LdcImageBase64 { get; set; }
        public string Equipment { get; set; }
        public int Count { get; set; }
    }
}
