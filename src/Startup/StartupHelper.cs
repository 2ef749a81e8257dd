/*
 * Holds an internal helper whose Initialize method and static constructor do nothing.
 */
namespace Startup
{
    internal class StartupHelper
    {

        internal static void Initialize()
        {
        }

        static StartupHelper()
        {
        }

        private static bool initialized;
    }

}
