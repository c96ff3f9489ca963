namespace WelnoFen.Data.Domain.Modules.KPI
{
    /// <summary>
    /// Common part of every KPI body; the concrete record names its <see cref="KPIType"/>.
    /// </summary>
    public abstract record KPIBaseDto
    {
        public abstract KPIType Type { get; }
        public MetadataDto Metadata { get; set; } = new();
    }
}
