// Stand-in for Landeno.LicensingService.Abstract.LicenseRequestResult from the outside package
// Landeno.LicensingService.Abstract (no registry serves it). The client only returns it from
// v2 ILicenseModule.RequestLicenseAsync and reads no member, so it holds none.
namespace Landeno.LicensingService.Abstract;

public class LicenseRequestResult;
