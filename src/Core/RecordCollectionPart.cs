namespace RenleTix.Core
{
    public partial class RecordCollection
    {
        /// <summary>
        /// X is a point's index in Values, so its label is that record's time. Outside Values the
        /// label is empty.
        /// </summary>
        private string FormatTime(double x)
        {
            int index = (int)x;
            if (index < 0 || index >= Values.Count)
            {
                return "";
            }
            return Values[index].Time.ToString("HH:mm");
        }
    }
}
