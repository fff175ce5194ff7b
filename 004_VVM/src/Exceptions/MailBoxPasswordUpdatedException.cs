/*
 * Marker exception that adds no members to its VoiceMailException base.
 */
namespace VVM.Exceptions
{
	public class MailBoxPasswordUpdatedException : VoiceMailException
	{
		public MailBoxPasswordUpdatedException() { }
	}
}
