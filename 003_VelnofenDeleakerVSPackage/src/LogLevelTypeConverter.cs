/*
 * Declares IntBasedOnEnumTypeConverter for Api.LogLevel, adding no members.
 */
using DeleakerSDK;
using LanriTo;

namespace Velnofen.DeleakerVSPackage
{
	public class LogLevelTypeConverter : IntBasedOnEnumTypeConverter<Api.LogLevel>
	{
	}
}
