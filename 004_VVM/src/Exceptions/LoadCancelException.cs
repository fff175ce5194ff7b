/*
 * Marker exception adding no members to its VoiceMailException base.
 */
namespace VVM.Exceptions
{
	public class LoadCancelException : VoiceMailException
	{
		public LoadCancelException() { }
	}
}
