namespace Garvibex
{
    /// <summary>
    /// A purchase started before the social login: PlatFormManager pays it once the login is done.
    /// </summary>
    public class AfterLoginCharge
    {
        public string orderid;
        public string productName;
    }
}
