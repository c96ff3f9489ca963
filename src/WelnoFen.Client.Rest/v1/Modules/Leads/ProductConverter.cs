/*
 * Maps a lead Product to its DTO for JSON: the number, name, Equipment and Count are copied, and
 * the ProductImage and LdcImage byte arrays are encoded as Base64 strings.
 */
using System;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Data.Domain.Modules.Leads;

namespace WelnoFen.Client.Rest.v1.Modules.Leads
{
    public static class ProductConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public static ProductDto ToDto(Product product)
        {
            // An image is encoded only when it is present, so a null array stays null in the DTO.
            // A zero-length array still gets encoded and becomes an empty string, and for example
            // the bytes 1, 2, 3 become "AQID".
            return new ProductDto
            {
                ProductNumber     = product.ProductNumber,
                ProductName       = product.ProductName,
                ProductImageBase64 = product.ProductImage != null ? Convert.ToBase64String(product.ProductImage) : null,
                LdcImageBase64 =     product.LdcImage != null ? Convert.ToBase64String(product.LdcImage) : null,
                Equipment         = product.Equipment,
                Count             = product.Count
            };
        }
    }
}
