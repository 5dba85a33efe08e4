/// <summary>
/// Holds the module name constant, visible only inside this assembly.
/// </summary>
internal struct Defines
{
  public const string ModuleName = "SCANI";
}
