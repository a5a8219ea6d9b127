/*
 * Gender choice with an explicit None value for when none is set.
 */
namespace Assets.Common.IKP.Scripts
{
    public enum Sex
    {
        None,
		Male,
		Female
    }
}
