using System.Linq;

namespace ElleLia.Helpers
{
    public delegate bool BoolDelegate();

    public static class BoolDelegateExtensions
    {
        /// <summary>
        /// Calls every listener; true when there is none or every one returns true.
        /// </summary>
        public static bool InvokeAllMembers(this BoolDelegate p_delegate)
        {
            if (p_delegate == null)
                return true;
            return p_delegate.GetInvocationList().Cast<BoolDelegate>().Select(x => x()).ToArray().All(x => x);
        }
    }
}
