/*
 * Description item with bindable slider state: value, enabled flag, value display toggle, format
 * string and range. Setting SliderValue to a new value forwards it to CmdAction. The other
 * properties only store their value and raise change notification through Set.
 */
namespace JallaTro.ViewModels.Item
{
    public class ItemSliderViewModel : ItemDescriptionViewModel
    {
        private double sliderValue;
        public double SliderValue
        {
            get { return sliderValue; }
            set
            {
                // CmdAction runs with the new value only when Set reports a change, so reassigning
                // the current value does not invoke it. A null CmdAction is skipped.
                if (Set(ref sliderValue, value))
                    CmdAction?.Execute(value);
            }
        }

        private bool sliderEnabled = true;
        public bool SliderEnabled
        {
            get { return sliderEnabled; }
            set { Set(ref sliderEnabled, value); }
        }

        private bool showValue;
        public bool ShowValue
        {
            get { return showValue; }
            set { Set(ref showValue, value); }
        }

        /// <summary>
        /// The default "{0}" is a composite format string that shows the value unchanged.
        /// </summary>
        private string valueFormat = "{0}";
        public string ValueFormat
        {
            get { return valueFormat; }
            set { Set(ref valueFormat, value); }
        }

        private double minimum;
        public double Minimum
        {
            get { return minimum; }
            set { Set(ref minimum, value); }
        }

        /// <summary>
        /// The defaults give a range of 0 to 100.
        /// </summary>
        private double maximum = 100;
        public double Maximum
        {
            get { return maximum; }
            set { Set(ref maximum, value); }
        }
    }
}
