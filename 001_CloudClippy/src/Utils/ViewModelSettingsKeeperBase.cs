/*
 * Lets derived view-model properties read and write values through C.Sk under their own property
 * name, which is found from the call stack, and raises change notification after a write. Each
 * helper must be called directly from the property's accessor, because the name is taken from two
 * frames up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Reflection;

namespace CloudClippy.Utils {
    public class ViewModelSettingsKeeperBase : ViewModelBase {
        public void InvokeSkPropertyChanged(string value) {
            try {
                var propertyName = GetPropertyName();
                // An unknown name leaves info null, so the next line throws and the catch hands
                // the exception to C.ReportBug.
                PropertyInfo info = this.GetType().GetProperty(propertyName);
                // The entry is written only when the property's type matches this overload;
                // otherwise only the notification is raised.
                if (info.PropertyType == typeof(string))
                    C.Sk.SetEntry(propertyName, value);
                C.log((string)info.GetValue(this, null));
                InvokePropertyChanged(propertyName);
            }
            catch (Exception e) {
                C.ReportBug(e);
            }
        }

        public void InvokeSkPropertyChanged(bool value) {
            try {
                var propertyName = GetPropertyName();
                PropertyInfo info = this.GetType().GetProperty(propertyName);
                if (info.PropertyType == typeof(bool))
                    C.Sk.SetEntry(propertyName, value);
                InvokePropertyChanged(propertyName);
            }
            catch (Exception e) {
                C.ReportBug(e);
            }
        }

        public void InvokeSkPropertyChanged(int value) {
            try {
                var propertyName = GetPropertyName();
                PropertyInfo info = this.GetType().GetProperty(propertyName);
                if (info.PropertyType == typeof(int))
                    C.Sk.SetEntry(propertyName, value);
                InvokePropertyChanged(propertyName);
            }
            catch (Exception e) {
                C.ReportBug(e);
            }
        }

        public string GetPropertyName() {
            // Frame 0 is this method, frame 1 the calling helper and frame 2 the accessor;
            // removing four characters turns "set_Volume" into "Volume".
            StackFrame sf = new StackFrame(2);
            MethodBase info = sf.GetMethod();
            return info.Name.Remove(0, 4);
        }

        public object GetSkValue() {
            return C.Sk.GetValue(this.GetPropertyName(), String.Empty);
        }

        public string GetSkValue(string defaultValue) {
            return C.Sk.GetValue(this.GetPropertyName(), defaultValue);
        }

        public bool GetSkValue(bool defaultValue) {
            return C.Sk.GetValue(this.GetPropertyName(), defaultValue);
        }

        public int GetSkValue(int defaultValue) {
            return C.Sk.GetValue(this.GetPropertyName(), defaultValue);
        }
    }
}
