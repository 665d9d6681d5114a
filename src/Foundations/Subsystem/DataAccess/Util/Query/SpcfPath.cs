namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Util.Query
{
    /// <summary>
    /// A path of properties to load with an entity.
    /// </summary>
    public class SpcfPath
    {
    }
}
