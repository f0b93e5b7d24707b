/*
 * Declares a dual COM interface by its GUID, so that a help viewer object can be called through
 * DisplayTopicFromF1Keyword. In a ComImport interface, declaration order sets the vtable slots.
 * The StubN methods fill the earlier and later slots and so keep the keyword method at its place.
 */
using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Tools.Services
{
    [ComImport]
    [Guid("4A791148-19E4-11D3-B86B-00C04F79F802")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IDExplore
    {
        void Stub1();
        void Stub2();
        void Stub3();
        void Stub4();
        void Stub5();
        void Stub6();
        void Stub7();
        void Stub8();
        void Stub9();
        /// <summary>
        /// The tenth method declared; the keyword is marshalled as a BSTR.
        /// </summary>
        void DisplayTopicFromF1Keyword([MarshalAs(UnmanagedType.BStr)] string pszKeyword);
        void Stub10();
        void Stub11();
        void Stub12();
        void Stub13();
        void Stub14();
        void Stub15();
        void Stub16();
        void Stub17();
        void Stub18();
        void Stub19();
        void Stub20();
        void Stub21();
        void Stub22();
        void Stub23();
        void Stub24();
        void Stub25();
        void Stub26();
        void Stub27();
        void Stub28();
    }
}
