namespace PasswordGenerator
{
	/// <summary>
	/// The random source that RandomNumberGeneratorWrapper allocates; its Next is Module1.RngNext.
	/// </summary>
	internal struct RNG
	{
		public IRandomNumberGenerator m_rng;

		/// <summary>
		/// The seed goes unused: RngNext draws from the system's cryptographic generator and keeps
		/// no state.
		/// </summary>
		public unsafe IRandomNumberGenerator* init(int seed) {
			fixed (RNG* h = &this) {
				h->m_rng.Next = (delegate*<IRandomNumberGenerator*, int>) (delegate*<RNG*, int>) &Module1.RngNext;
				return (IRandomNumberGenerator*) h;
			}
		}
	}
}
