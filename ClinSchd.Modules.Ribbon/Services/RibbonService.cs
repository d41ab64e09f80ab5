/*
 * Empty IRibbonService implementation, registered as the module's single shared service instance.
 */
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Modules.Ribbon.Services
{
    public class RibbonService: IRibbonService
    {
        public RibbonService()
        {

        }
    }
}
