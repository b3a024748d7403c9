/*
 * Ranks a user by payment size, from non-paying through small and medium to large.
 */
namespace Together
{
    public enum TGPayingUser
    {
        TGNonPayingUser,
        TGSmallPaymentUser,
        TGMediumPaymentUser,
        TGLargePaymentUser
    }
}
