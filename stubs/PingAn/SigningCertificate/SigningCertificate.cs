// Stand-in for Ping An's signing certificate, which only Ping An issues: puts a certificate (a PKCS#12 file made
// by install-certificate.sh) with its private key into Mono's machine CA store, where SCOrderController.PingAnSign
// looks for the subject EXV_GROUP_EAI_B2B_ZDL_100. Mono finds a store certificate's private key in its key pair
// store, in the container named after the certificate's hash (Mono.Security's X509Certificate.Hash).
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Tiger.EShop.Stubs
{
    public static class SigningCertificate
    {
        public static void Main(string[] args)
        {
            X509Certificate2 certificate = new X509Certificate2(args[0], "", X509KeyStorageFlags.Exportable);
            Type monoCertificate = Type.GetType("Mono.Security.X509.X509Certificate, Mono.Security");
            byte[] hash = (byte[])monoCertificate.GetProperty("Hash").GetValue(Activator.CreateInstance(monoCertificate, certificate.RawData));
            CspParameters container = new CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", ""), Flags = CspProviderFlags.UseMachineKeyStore };
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider(container))
            {
                key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
                key.PersistKeyInCsp = true;   // Mono saves the key as it is now
            }
            X509Store store = new X509Store(StoreName.CertificateAuthority, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            store.Add(new X509Certificate2(certificate.RawData));
            store.Close();
            Console.WriteLine("signing certificate stand-in: " + certificate.Subject);
        }
    }
}
