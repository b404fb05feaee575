namespace GARLADOR.Utils
{
    /// <summary>
    /// Created by Validate; it has no operations of its own.
    /// </summary>
    public class Verify
    {
    }
}
