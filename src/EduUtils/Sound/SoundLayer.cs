namespace EduUtils.Sound
{
	/// <summary>
	/// A named group of sounds sharing one volume.
	/// </summary>
	public class SoundLayer
	{
		public readonly string name;
		SoundManager manager;
		float volume = 1;

		internal SoundLayer(string name, SoundManager manager)
		{
			this.name = name;
			this.manager = manager;
		}

		/// <summary>
		/// The volume of the layer's sounds, those playing included.
		/// </summary>
		public float Volume
		{
			get { return volume; }
			set
			{
				volume = value;
				manager.applyVolume(this);
			}
		}
	}
}
