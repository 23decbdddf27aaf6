/*
 * Gives a configuration value's type: integer (1) or text (2).
 */
namespace EvdaFen.Enums
{
	public enum ConfigurationType : int
	{
        Integer = 1,
        Text = 2


    }
}
