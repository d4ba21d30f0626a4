namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public class PrintConfiguration
    {
        public static void StartPrintJob(string fileName)
        {
        }
    }
}
