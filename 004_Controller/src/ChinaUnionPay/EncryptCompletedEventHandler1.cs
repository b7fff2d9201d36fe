namespace Tiger.EShop.Controller.ChinaUnionPay
{
    using System.CodeDom.Compiler;

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void EncryptCompletedEventHandler(object sender, EncryptCompletedEventArgs e);

}
