namespace GARLADOR.BLL
{
    /// <summary>
    /// A drug's bar code image as it is saved for printing.
    /// </summary>
    public class BarCode
    {
        public string RxId { get; set; }
        public byte[] BarCodeimg { get; set; }
    }
}
