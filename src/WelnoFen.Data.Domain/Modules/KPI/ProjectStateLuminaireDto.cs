/*
 * One luminaire entry of a project state: a hash, brand, article name and number, equipment and a
 * count, with strings defaulting to empty and the count to zero.
 */
namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record ProjectStateLuminaireDto
    {
        public string DcfGuidHash { get; set; } = string.Empty;
        public string BrandName { get; set; }= string.Empty;
        public string ArticleName { get; set; }= string.Empty;
        public string ArticleNumber { get; set; }= string.Empty;
        public string Equipment { get; set; }= string.Empty;
        public int Count { get; set; } = 0;
    }
}
