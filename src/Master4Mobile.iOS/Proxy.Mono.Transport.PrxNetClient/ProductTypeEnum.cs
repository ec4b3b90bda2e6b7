namespace Proxy.Mono.Transport.PrxNetClient
{
	// The Proxy product a host runs, as the host tells it with its licence information.
	public enum ProductTypeEnum
	{
		/// <summary>
		/// Unknown is 0, the value a field of this type has when nothing else is set.
		/// </summary>
		Unknown,
		Host,
		Gateway
	}
}
