// Stand-in for the licence protection library (ProtectionApi), not the real library.
// It always answers "trial": no setting, date or start makes it answer otherwise.
namespace ProtectionApi
{
    public static class PsaApi
    {
        public static void PSA_IsTrialMode(out bool isTrialMode)
        {
            isTrialMode = true;
        }
    }
}
