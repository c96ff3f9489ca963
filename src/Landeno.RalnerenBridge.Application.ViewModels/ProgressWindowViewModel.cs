/*
 * Concrete progress window view model whose behaviour all comes from ProgressViewModelBase.
 */
namespace Landeno.RalnerenBridge.Application.ViewModels
{
    public class ProgressWindowViewModel : ProgressViewModelBase
    {
    }
}
