/*
 * Stand-in for the ClickOnce deployment class, whose assembly is empty under Mono. This program is
 * never network-deployed here, so IsNetworkDeployed is false and CurrentDeployment is never read.
 */
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        public static bool IsNetworkDeployed { get { return false; } }

        public static ApplicationDeployment CurrentDeployment { get { return null; } }

        public bool IsFirstRun { get { return false; } }
    }
}
