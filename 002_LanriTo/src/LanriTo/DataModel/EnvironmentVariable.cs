/*
 * Holds one environment variable as a settable name and value pair.
 */
namespace LanriTo.DataModel
{
  public class EnvironmentVariable
  {
    public string Name { get; set; }
    public string Value { get; set; }
  }
}
