// Stand-in for Microsoft.WindowsMobile.PocketOutlook.ItemId: the id of a contact in contacts.txt.
namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class ItemId
    {
        private readonly int value;

        internal ItemId(int value)
        {
            this.value = value;
        }

        internal int Value
        {
            get { return this.value; }
        }

        public override bool Equals(object obj)
        {
            ItemId other = obj as ItemId;
            return other != null && other.value == this.value;
        }

        public override int GetHashCode()
        {
            return this.value;
        }

        public override string ToString()
        {
            return this.value.ToString();
        }
    }
}
