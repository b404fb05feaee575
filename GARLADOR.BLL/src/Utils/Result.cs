namespace GARLADOR.Utils
{
    /// <summary>
    /// Outcome names that the business classes return as strings and the screens compare with.
    /// </summary>
    public enum Result
    {
        Success,
        NoData,
        InvalidArgument,
        ItemAlreadyExists,
        Login_Password_Do_Not_Match
    }

    /// <summary>
    /// Kinds of rows in RX_Master, stored by name in its Type column.
    /// </summary>
    public enum MasterType
    {
        STATE
    }
}
