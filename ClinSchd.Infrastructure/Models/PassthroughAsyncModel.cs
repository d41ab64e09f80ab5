/*
 * Adapts a plain work method to the inherited DoWorkAsync, wrapping it in a lambda with the same
 * arguments and passing the completion callback through unchanged.
 */
using System.ComponentModel;

namespace ClinSchd.Infrastructure.Models
{
    public class PassthroughAsyncModel : AsyncValidatableModel
    {
        public delegate void WorkMethod(object s, DoWorkEventArgs args);

        public void InvokeAsync(WorkMethod methodToInvoke, AsyncValidatableModel.WorkCompletedMethod callbackMethod)
        {
            DoWorkAsync((s, args) =>
            {
                methodToInvoke(s, args);
            },
            callbackMethod);
        }
    }
}
