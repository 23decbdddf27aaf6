/*
 * Abstract base for bindable models: it raises PropertyChanged named after the calling member and
 * formats a battery reading as display text.
 */
using EvdaFen.Konnect.Core.Lock;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means a subscriber removed after the null check cannot
            // cause a null invocation.
            var changedEvent = PropertyChanged;
            if (changedEvent != null)
            {
                changedEvent.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected static string GetBatteryInfo(BatteryLevel batteryLevel)
        {
            // The object cast makes a plain reference null check, ignoring any == overload; 3.1 V
            // at 80% gives "<type> 3.10v (80%)", or "<type> 80%" with no voltage.
            return (object)batteryLevel == null
                ? null
                : batteryLevel.Voltage.HasValue
                    ? $"{batteryLevel.BatteryLevelType} {batteryLevel.Voltage:n2}v ({batteryLevel.Percentage}%)"
                    : $"{batteryLevel.BatteryLevelType} {batteryLevel.Percentage}%";
        }
    }
}
