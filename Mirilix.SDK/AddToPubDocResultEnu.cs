/*
 * Result codes that INativeDoc.PlotLayoutToPubDoc returns after plotting a layout into a PubDoc,
 * with a fixed GUID for COM interop.
 */
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
    [GuidAttribute("E53F4797-BBB2-447e-A8F7-0B076146BA9B")]
    public enum AddToPubDocResultEnu
    {
        /// <summary>
        /// Zero means success, the single positive value is a warning, and every negative value is
        /// a failure.
        /// </summary>
        pbWarnAcadPlotTypeNotSupportAnnotations = 1,
        pbAddToPubDocSuccessful = 0,
        pbUserCancelled = -1,
        pbRuntimeError = -2,
        pbCreateMirilixComponentsFailed = -3,
        pbNativeAppActiveXFailure = -4,
        pbNativePlotSettingsNotExist = -5,
        pbLocateAnnotationCoordSysFailed = -6,
        pbAcadSetPlotterSearchFolderFailed = -7,
        pbAcadSetPlotterFailed = -8,
        pbAcadSetMediaFailed = -9,
        pbAcadSetViewFailed = -10,
        pbAcadPsPrinterDriverNotAvail = -11,
        pbAddPstoPubDocFailed = -12,
        pbLayoutNotExist = -13

    }
}
