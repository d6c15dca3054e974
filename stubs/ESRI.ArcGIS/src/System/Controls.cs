// Stand-in for ArcGIS Engine (not available here): the licence control, which asks AoInitialize for the Engine
// licence when it is initialized; the stand-in refuses, so the control reports the refusal.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Controls
{
    public class AxLicenseControl : Control, ISupportInitialize
    {
        public esriLicenseStatus Status { get; private set; }

        public void BeginInit() { }

        /// <summary>Requests the Engine licence; a refusal raises a LicenseException.</summary>
        public void EndInit()
        {
            Status = new AoInitializeClass().Initialize(esriLicenseProductCode.esriLicenseProductCodeEngine);
            if (Status != esriLicenseStatus.esriLicenseCheckedOut)
                throw new LicenseException(typeof(AxLicenseControl), this, "The ArcGIS Engine licence was refused (" + Status + ").");
        }
    }
}
