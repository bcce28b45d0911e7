/*
 * Checks that the crypto library reports itself ready, throwing otherwise, and only then switches
 * its service registrar into approved-only mode.
 */
using System;
using Org.BouncyCastle.Crypto;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    public class CommHiAnalyzerProviderManager : ICommHiAnalyzerProviderManager
    {
        public void Initialize()
        {
            if (!CryptoStatus.IsReady())
            {
                throw new InvalidOperationException("Something went wrong. Bye bye...");
            }

            CryptoServicesRegistrar.SetApprovedOnlyMode(true);
        }
    }
}
