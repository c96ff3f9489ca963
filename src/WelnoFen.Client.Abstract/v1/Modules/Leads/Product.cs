/*
 * Plain record of one product line: number, name, two image byte arrays, an equipment string and a
 * count.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.Leads;

public class Product
{
    public string ProductNumber { get; set; }
    public string ProductName { get; set; }
    public byte[] ProductImage { get; set; }
    public byte[] LdcImage { get; set; }
    public string Equipment { get; set; }
    public int Count { get; set; }
}
