/*
 * Reads and writes native objects through raw pointers at fixed byte offsets, and also provides a
 * few managed bridges for logging, analytics and bitmap pixel export. Shared holders are treated
 * as two 4-byte slots: slot 0 holds an object pointer and slot 4 holds a control-block pointer.
 * SetShared and InitializeEmpty fill both slots, Swap and MoveFrom move them as a pair, and
 * ReleaseShared hands a nonzero slot 4 to bmx. Guard pointers held by zk, zl, zw and zx are run
 * through enx or enw and then freed when nonnull. Release zeroes the zk or zl slot first, so that
 * cleanup finds nothing to free. Many overloads return their argument unchanged so callers can
 * pass typed pointers straight through.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Runs cnv on the object viewed as std.rm; the first parameter is never read, so any value may
    /// be passed for it.
    /// </summary>
    internal static unsafe void DestroyAt(std.tz* unused, std.re* _Ptr)
    {
        cnv((std.rm*)_Ptr);
    }
    /// <summary>
    /// Returns the pointer unchanged. The Unfancy, Unwrap, AddressOf, Forward and Move overloads in
    /// this class follow the same pattern, so a typed pointer passes through them without
    /// conversion or copying.
    /// </summary>
    internal static unsafe std.re* Unfancy(std.re* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe std.re* AddressOf(std.re* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.rf* Unfancy(std.rf* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe std.ub** Unfancy(std.ub** _Arg)
    {
        return _Arg;
    }
    internal static unsafe Snack.IEditorDictionary** Unfancy(Snack.IEditorDictionary** _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.ui* Unwrap(std.ui* self)
    {
        return self;
    }
    internal static unsafe std.uh* Unwrap(std.uh* self)
    {
        return self;
    }
    internal static unsafe std.ug* Unwrap(std.ug* self)
    {
        return self;
    }
    internal static unsafe std.uf* Unwrap(std.uf* self)
    {
        return self;
    }
    internal static unsafe std.ue* Unwrap(std.ue* self)
    {
        return self;
    }
    internal static unsafe std.ud* Unwrap(std.ud* self)
    {
        return self;
    }
    /// <summary>
    /// Runs coa on self, then frees a 40-byte block only when bit 0 of flags is set. Self is
    /// returned either way, so after a freeing call the returned pointer must not be dereferenced;
    /// with flags 0 the memory stays with the caller.
    /// </summary>
    internal static unsafe void* DeleteScalar(std.qz* self, uint flags)
    {
        coa((std.rw*)self);
        // Only the lowest bit is tested: flags 3 frees the block, flags 2 does not.
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    /// <summary>
    /// Same shape as the overload above, pairing std.ra with cnz; each DeleteScalar overload for
    /// these std types frees 40 bytes.
    /// </summary>
    internal static unsafe void* DeleteScalar(std.ra* self, uint flags)
    {
        cnz((std.ru*)self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    internal static unsafe void* DeleteScalar(std.rb* self, uint flags)
    {
        cny((std.rs*)self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    internal static unsafe void* DeleteScalar(std.rc* self, uint flags)
    {
        cnx((std.rq*)self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    internal static unsafe void* DeleteScalar(std.rd* self, uint flags)
    {
        cnw((std.ro*)self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    internal static unsafe void* DeleteScalar(std.re* self, uint flags)
    {
        cnv((std.rm*)self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 40u);
        }
        return (void*)self;
    }
    /// <summary>
    /// Hands the value in slot 4 to bmx only when it is nonzero, so a holder whose slot 4 was
    /// zeroed releases nothing and bmx is never called with zero.
    /// </summary>
    internal static unsafe void ReleaseShared(std.xc* self)
    {
        // The slot is read as a signed int and reinterpreted as uint, so the bit pattern reaches
        // bmx unchanged.
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe void ReleaseShared(std.xd* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    /// <summary>
    /// Initializes self through erp with _This_arg, viewing self as std.bm; the tag argument only
    /// selects this overload and is not read.
    /// </summary>
    internal static unsafe std.rg* Construct(std.rg* self, std._Exact_args_t tag, std.bm* _This_arg)
    {
        erp((std.bm*)self, _This_arg);
        return self;
    }
    internal static unsafe std.rh* Construct(std.rh* self, std.bm* _Arg)
    {
        erp((std.bm*)self, _Arg);
        return self;
    }
    /// <summary>
    /// Builds a 12-byte value. The first 4 bytes of _Val1 hold a pointer, and the int it points to
    /// is copied into offset 0. The 8 bytes from offset 4 are zeroed as an empty std.ry, and _Val2
    /// is never read. For example, if _Val1 points at 42, self becomes {42, 0, 0}.
    /// </summary>
    internal static unsafe std.rk* Construct(std.rk* self, std.piecewise_construct_t tag, std.kr* _Val1, std.ez* _Val2)
    {
        int* first = (int*)(*(int*)_Val1);
        *(int*)self = *first;
        std.ry* second = (std.ry*)((nint)self + 4);
        *(int*)second = 0;
        *(int*)((nint)second + 4) = 0;
        return self;
    }
    internal static unsafe std.qs* Forward(std.qs* _Val)
    {
        return _Val;
    }
    internal static unsafe std.qz* Forward(std.qz* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.ra* Forward(std.ra* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.rb* Forward(std.rb* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.rc* Forward(std.rc* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.rd* Forward(std.rd* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.re* Forward(std.re* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Zeroes both slots, leaving a holder with no object and no control block; a later
    /// ReleaseShared on it skips bmx.
    /// </summary>
    internal static unsafe std.xd* InitializeEmpty(std.xd* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Produces the same result as the piecewise Construct above; the trailing std.ey and std.ex
    /// arguments are ignored.
    /// </summary>
    internal static unsafe std.rk* Construct(std.rk* self, std.kr* _Val1, std.ez* _Val2, std.ey unused2, std.ex unused3)
    {
        int* first = (int*)(*(int*)_Val1);
        *(int*)self = *first;
        std.ry* second = (std.ry*)((nint)self + 4);
        *(int*)second = 0;
        *(int*)((nint)second + 4) = 0;
        return self;
    }
    /// <summary>
    /// Zeroes the two 4-byte words of a std.ry, the same state the Construct overloads give the
    /// part at offset 4 of std.rk.
    /// </summary>
    internal static unsafe std.ry* InitializeEmpty(std.ry* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// The MarshalAs U1 attribute returns the bool as a single byte. The method reads one flag byte
    /// at offset 4 of the dictionary.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsReady(Garsatra.Native.EnglishDictionary* self)
    {
        // Any nonzero byte counts as true, not only 1.
        return *(byte*)((nint)self + 4) != 0;
    }
    /// <summary>
    /// The entries lie back to back from offset 8, each 24 bytes wide, so GetEntryN returns self +
    /// 8 + 24*(N-1). For example, GetEntry02 is at 32 and GetEntry35 is at 8 + 24*34 = 824. The
    /// returned pointers point inside self and are valid only while self is.
    /// </summary>
    internal static unsafe std.bm* GetEntry01(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 8);
    }
    internal static unsafe std.bm* GetEntry02(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 32);
    }
    internal static unsafe std.bm* GetEntry03(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 56);
    }
    internal static unsafe std.bm* GetEntry04(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 80);
    }
    internal static unsafe std.bm* GetEntry05(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 104);
    }
    internal static unsafe std.bm* GetEntry06(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 128);
    }
    internal static unsafe std.bm* GetEntry07(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 152);
    }
    internal static unsafe std.bm* GetEntry08(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 176);
    }
    internal static unsafe std.bm* GetEntry09(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 200);
    }
    internal static unsafe std.bm* GetEntry10(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 224);
    }
    internal static unsafe std.bm* GetEntry11(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 248);
    }
    internal static unsafe std.bm* GetEntry12(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 272);
    }
    internal static unsafe std.bm* GetEntry13(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 296);
    }
    internal static unsafe std.bm* GetEntry14(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 320);
    }
    internal static unsafe std.bm* GetEntry15(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 344);
    }
    internal static unsafe std.bm* GetEntry16(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 368);
    }
    internal static unsafe std.bm* GetEntry17(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 392);
    }
    internal static unsafe std.bm* GetEntry18(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 416);
    }
    internal static unsafe std.bm* GetEntry19(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 440);
    }
    internal static unsafe std.bm* GetEntry20(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 464);
    }
    internal static unsafe std.bm* GetEntry21(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 488);
    }
    internal static unsafe std.bm* GetEntry22(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 512);
    }
    internal static unsafe std.bm* GetEntry23(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 536);
    }
    internal static unsafe std.bm* GetEntry24(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 560);
    }
    internal static unsafe std.bm* GetEntry25(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 584);
    }
    internal static unsafe std.bm* GetEntry26(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 608);
    }
    internal static unsafe std.bm* GetEntry27(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 632);
    }
    internal static unsafe std.bm* GetEntry28(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 656);
    }
    internal static unsafe std.bm* GetEntry29(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 680);
    }
    internal static unsafe std.bm* GetEntry30(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 704);
    }
    internal static unsafe std.bm* GetEntry31(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 728);
    }
    internal static unsafe std.bm* GetEntry32(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 752);
    }
    internal static unsafe std.bm* GetEntry33(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 776);
    }
    internal static unsafe std.bm* GetEntry34(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 800);
    }
    internal static unsafe std.bm* GetEntry35(Garsatra.Native.EnglishDictionary* self)
    {
        return (std.bm*)((nint)self + 824);
    }
    /// <summary>
    /// Returns the number of 16-bit chars before the first '\0', excluding the terminator; an empty
    /// string gives 0. Nothing bounds the scan, so the input must be terminated. For "abc\0", end
    /// advances three times and the result is 3.
    /// </summary>
    internal static unsafe uint StringLength(char* _First)
    {
        char* end = _First;
        while (*end != '\0')
        {
            end++;
        }
        // Subtracting char pointers already yields a count of elements, not bytes.
        return (uint)(end - _First);
    }
    /// <summary>
    /// Runs a color conversion to Bgra32 before extracting pixels, so any source format ends up as
    /// four bytes per pixel that GetRgbaBytes then reorders to R,G,B,A.
    /// </summary>
    internal static byte[] GetRgbaBytesConverted(System.Windows.Media.Imaging.BitmapSource bitmap, out int outWidth, out int outHeight, out int outStride)
    {
        // The source color context is built from the bitmap's own pixel format, and the target
        // from Bgra32.
        System.Windows.Media.ColorContext sourceContext = new System.Windows.Media.ColorContext(bitmap.Format);
        System.Windows.Media.ColorContext targetContext = new System.Windows.Media.ColorContext(System.Windows.Media.PixelFormats.Bgra32);
        System.Windows.Media.PixelFormat targetFormat = System.Windows.Media.PixelFormats.Bgra32;
        System.Windows.Media.Imaging.ColorConvertedBitmap converted = new System.Windows.Media.Imaging.ColorConvertedBitmap(bitmap, sourceContext, targetContext, targetFormat);
        // Every converted pixel is 4 bytes in B,G,R,A order, which matches the width*4 stride that
        // GetRgbaBytes uses.
        return GetRgbaBytes(converted, out outWidth, out outHeight, out outStride);
    }
    /// <summary>
    /// Copies the whole bitmap into a tightly packed buffer and swaps each pixel's first and third
    /// bytes. The output is R,G,B,A only when the input is already Bgra32, which is the case when
    /// it comes from GetRgbaBytesConverted.
    /// </summary>
    internal static byte[] GetRgbaBytes(System.Windows.Media.Imaging.BitmapSource bitmap, out int outWidth, out int outHeight, out int outStride)
    {
        int width = bitmap.PixelWidth;
        int height = bitmap.PixelHeight;
        // The stride has no padding: width 3 and height 2 give a stride of 12 and a 24-byte
        // buffer.
        int stride = width * 4;
        byte[] pixels = new byte[stride * height];
        // Fills the array from index 0 with every row of the bitmap.
        bitmap.CopyPixels(pixels, stride, 0);
        outWidth = width;
        outHeight = height;
        outStride = stride;
        // The out values are set before the swap; the swap works on the same array in place and
        // changes neither size nor stride.
        SwapRedBlue(ref pixels, width, height, stride);
        return pixels;
    }
    /// <summary>
    /// Swaps bytes 0 and 2 of each 4-byte pixel in place. Applying it twice restores the input.
    /// Rows advance by stride and pixels by 4, so any bytes past width*4 in a row stay untouched.
    /// For example, the pixel 10,20,30,255 becomes 30,20,10,255.
    /// </summary>
    internal static void SwapRedBlue(ref byte[] bgra32Bytes, int width, int height, int stride)
    {
        int rowStart = 0;
        for (int row = 0; row < height; row++)
        {
            // blue is the index of the first byte of the current pixel, and the byte it is
            // exchanged with sits two positions later.
            int blue = rowStart;
            for (int column = 0; column < width; column++)
            {
                byte value = bgra32Bytes[blue];
                bgra32Bytes[blue] = bgra32Bytes[blue + 2];
                bgra32Bytes[blue + 2] = value;
                blue += 4;
            }
            rowStart += stride;
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TypeInfoEquals(type_info* self, type_info* _Other)
    {
        // Both objects are compared from offset 4 onward; __std_type_info_compare returns 0 on a
        // match, which becomes true here.
        return __std_type_info_compare((__std_type_info_data*)((nint)self + 4), (__std_type_info_data*)((nint)_Other + 4)) == 0;
    }
    internal static unsafe void RegisterCleanup()
    {
        // Registers dtq with _atexit_m so that it runs at exit.
        _atexit_m((delegate*<void>)(&dtq));
    }
    /// <summary>
    /// Passes a native wide string to the managed logger as a normal message. It does nothing when
    /// native_logger is null, and self is never read.
    /// </summary>
    internal static unsafe void PrintToLogger(Garsatra.Native.NativeWindowsLogger* self, std.bm* message)
    {
        if (Garsatra.Native.NativeMain.native_logger != null)
        {
            var char_data = (char*)message;
            // Short text is stored inline from offset 0. When the 32-bit value at offset 20 is 8
            // or more, the first 4 bytes instead hold a pointer to the characters. For example, a
            // value of 7 reads inline and a value of 15 follows the pointer.
            if (8 <= (uint)(*(int*)((IntPtr)message + 20)))
            {
                char_data = (char*)(*(int*)message);
            }
            // The managed string is copied up to the first '\0', so the native text must be
            // terminated.
            string unconverted = new string(char_data);
            Garsatra.Native.NativeMain.native_logger.PrintMessage(unconverted);
        }
    }
    /// <summary>
    /// Identical to PrintToLogger except that the text goes to PrintError.
    /// </summary>
    internal static unsafe void PrintToLoggerError(Garsatra.Native.NativeWindowsLogger* self, std.bm* message)
    {
        if (Garsatra.Native.NativeMain.native_logger != null)
        {
            var char_data = (char*)message;
            if (8 <= (uint)(*(int*)((IntPtr)message + 20)))
            {
                char_data = (char*)(*(int*)message);
            }
            string unconverted = new string(char_data);
            Garsatra.Native.NativeMain.native_logger.PrintError(unconverted);
        }
    }
    /// <summary>
    /// Converts three null-terminated byte strings and forwards them to native_analytics; the call
    /// is skipped entirely when native_analytics is null.
    /// </summary>
    internal static unsafe void AddToAnalytics(Garsatra.Native.NativeWindowsAnalytics* self, sbyte* category, sbyte* action, sbyte* label)
    {
        if (Garsatra.Native.NativeMain.native_analytics != null)
        {
            // A null sbyte pointer produces an empty string rather than an exception, so missing
            // arguments arrive as empty text.
            string managed_category = new string(category);
            string managed_action = new string(action);
            string managed_label = new string(label);
            Garsatra.Native.NativeMain.native_analytics.AddToAnalytics(managed_category, managed_action, managed_label);
        }
    }
    /// <summary>
    /// Runs dty on self, then frees 24 bytes only when bit 0 of flags is set; self is returned in
    /// both cases.
    /// </summary>
    internal static unsafe void* DeleteScalar(Garsatra.Native.InternalMainData* self, uint flags)
    {
        dty(self);
        if ((flags & 1) != 0)
        {
            delete((void*)self, 24u);
        }
        return (void*)self;
    }
    /// <summary>
    /// Slot 0 holds the guard pointer. When it is nonnull, enx runs and the guard's 4 bytes are
    /// freed. A zero slot, as left by Release, frees nothing. The slot itself is not cleared
    /// afterwards.
    /// </summary>
    internal static unsafe void DestroyUniquePtr(std.zk* self)
    {
        Snack.windows.GdiPlusGuard* guard = (Snack.windows.GdiPlusGuard*)(*(int*)self);
        if (guard != null)
        {
            enx(guard);
            delete((void*)guard, 4u);
        }
    }
    /// <summary>
    /// Same steps as the GdiPlusGuard version, but with enw and a 1-byte guard.
    /// </summary>
    internal static unsafe void DestroyUniquePtr(std.zl* self)
    {
        Snack.windows.CommctrlGuard* guard = (Snack.windows.CommctrlGuard*)(*(int*)self);
        if (guard != null)
        {
            enw(guard);
            delete((void*)guard, 1u);
        }
    }
    /// <summary>
    /// Uses the same slot-4 rule as the other ReleaseShared overloads; a zm holder emptied by
    /// InitializeEmpty skips bmx.
    /// </summary>
    internal static unsafe void ReleaseShared(std.zm* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe std.zm* InitializeEmpty(std.zm* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe void ReleaseShared(std.zn* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe std.zn* InitializeEmpty(std.zn* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe void ReleaseShared(std.zo* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    /// <summary>
    /// Returns the object pointer from slot 0 without touching slot 4, so ownership and the control
    /// block stay as they are.
    /// </summary>
    internal static unsafe Snack.windows.WindowsComponents* GetPointer(std.zp* self)
    {
        return (Snack.windows.WindowsComponents*)(*(int*)self);
    }
    internal static unsafe std.zq* InitializeEmpty(std.zq* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.zr* InitializeEmpty(std.zr* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// The deleter is returned at the holder's own address; nothing is copied or allocated.
    /// </summary>
    internal static unsafe std.zd* GetDeleter(std.zs* self)
    {
        return (std.zd*)self;
    }
    /// <summary>
    /// Performs the same cleanup as DestroyUniquePtr(zk), but on a pointer passed directly; self is
    /// never read, and a null pointer is accepted and ignored.
    /// </summary>
    internal static unsafe void InvokeDeleter(std.zd* self, Snack.windows.GdiPlusGuard* _Ptr)
    {
        if (_Ptr != null)
        {
            enx(_Ptr);
            delete((void*)_Ptr, 4u);
        }
    }
    internal static unsafe std.zc* GetDeleter(std.zt* self)
    {
        return (std.zc*)self;
    }
    internal static unsafe void InvokeDeleter(std.zc* self, Snack.windows.CommctrlGuard* _Ptr)
    {
        if (_Ptr != null)
        {
            enw(_Ptr);
            delete((void*)_Ptr, 1u);
        }
    }
    internal static unsafe void ReleaseShared(std.zq* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe void ReleaseShared(std.zr* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe void ReleaseShared(std.zp* self)
    {
        uint controlBlock = (uint)(*(int*)((nint)self + 4));
        if (controlBlock != 0u)
        {
            bmx(controlBlock);
        }
    }
    internal static unsafe void* DeleteScalar(Snack.windows.GdiPlusGuard* self, uint flags)
    {
        enx(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 4u);
        }
        return (void*)self;
    }
    internal static unsafe void* DeleteScalar(Snack.windows.CommctrlGuard* self, uint flags)
    {
        enw(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 1u);
        }
        return (void*)self;
    }
    internal static unsafe Snack.windows.WindowsComponents* GetPointer(std.zo* self)
    {
        return (Snack.windows.WindowsComponents*)(*(int*)self);
    }
    internal static unsafe std.zp* InitializeEmpty(std.zp* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Only slot 0 is written, so this holder stores a bare pointer with no control block.
    /// </summary>
    internal static unsafe std.zv* Construct(std.zv* self, Snack.windows.WindowsComponents* _Ptr_)
    {
        *(int*)self = (int)_Ptr_;
        return self;
    }
    /// <summary>
    /// Exchanges both slots together, so each holder keeps a matched object/control-block pair; bmx
    /// is not called, so nothing is released.
    /// </summary>
    internal static unsafe void Swap(std.zm* self, std.zm* _Other)
    {
        int pointer = *(int*)self;
        *(int*)self = *(int*)_Other;
        *(int*)_Other = pointer;
        int controlBlock = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
        *(int*)((nint)_Other + 4) = controlBlock;
    }
    internal static unsafe void Swap(std.zn* self, std.zn* _Other)
    {
        int pointer = *(int*)self;
        *(int*)self = *(int*)_Other;
        *(int*)_Other = pointer;
        int controlBlock = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
        *(int*)((nint)_Other + 4) = controlBlock;
    }
    /// <summary>
    /// The body is empty; there is nothing to release for this type.
    /// </summary>
    internal static unsafe void DestroyEmpty(std.zu* self)
    {
    }
    internal static unsafe void Swap(std.zq* self, std.zq* _Right)
    {
        int pointer = *(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = pointer;
        int controlBlock = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = controlBlock;
    }
    internal static unsafe void Swap(std.zr* self, std.zr* _Right)
    {
        int pointer = *(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = pointer;
        int controlBlock = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = controlBlock;
    }
    /// <summary>
    /// Writes the pointer pair without reading the old values, so any pair already in self is
    /// overwritten without going through ReleaseShared. Call this on an empty holder, or after
    /// releasing the old pair.
    /// </summary>
    internal static unsafe void SetShared(std.zo* self, Snack.windows.WindowsComponents* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe std.zl* Forward(std.zl* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.zk* Forward(std.zk* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Exchanges two raw guard pointers; the guards themselves are not touched.
    /// </summary>
    internal static unsafe void Swap(Snack.windows.GdiPlusGuard** _Left, Snack.windows.GdiPlusGuard** _Right)
    {
        int temp = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = temp;
    }
    internal static unsafe void Swap(Snack.windows.CommctrlGuard** _Left, Snack.windows.CommctrlGuard** _Right)
    {
        int temp = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = temp;
    }
    /// <summary>
    /// In zw the guard pointer sits at offset 12 rather than 0. When it is nonnull it goes through
    /// enx and its 4 bytes are freed.
    /// </summary>
    internal static unsafe void DestroyResource(std.zw* self)
    {
        Snack.windows.GdiPlusGuard* guard = (Snack.windows.GdiPlusGuard*)(*(int*)((nint)self + 12));
        if (guard != null)
        {
            enx(guard);
            delete((void*)guard, 4u);
        }
    }
    internal static unsafe void DestroyResource(std.zx* self)
    {
        Snack.windows.CommctrlGuard* guard = (Snack.windows.CommctrlGuard*)(*(int*)((nint)self + 12));
        if (guard != null)
        {
            enw(guard);
            delete((void*)guard, 1u);
        }
    }
    /// <summary>
    /// Hands ownership to the caller. The stored pointer is returned and slot 0 is zeroed, so a
    /// later DestroyUniquePtr on the same zk frees nothing. The caller must then dispose of the
    /// guard, for example through InvokeDeleter.
    /// </summary>
    internal static unsafe Snack.windows.GdiPlusGuard* Release(std.zk* self)
    {
        int pointer = *(int*)self;
        *(int*)self = 0;
        return (Snack.windows.GdiPlusGuard*)pointer;
    }
    /// <summary>
    /// Reads slot 0 without changing ownership; the guard is still freed by DestroyUniquePtr.
    /// </summary>
    internal static unsafe Snack.windows.GdiPlusGuard* GetPointer(std.zk* self)
    {
        return (Snack.windows.GdiPlusGuard*)(*(int*)self);
    }
    internal static unsafe std.zd* GetDeleter(std.zk* self)
    {
        return (std.zd*)self;
    }
    internal static unsafe Snack.windows.CommctrlGuard* Release(std.zl* self)
    {
        int pointer = *(int*)self;
        *(int*)self = 0;
        return (Snack.windows.CommctrlGuard*)pointer;
    }
    internal static unsafe Snack.windows.CommctrlGuard* GetPointer(std.zl* self)
    {
        return (Snack.windows.CommctrlGuard*)(*(int*)self);
    }
    internal static unsafe std.zc* GetDeleter(std.zl* self)
    {
        return (std.zc*)self;
    }
    /// <summary>
    /// The body is empty; guard cleanup for zw is done by DestroyResource.
    /// </summary>
    internal static unsafe void DestroyEmpty(std.zw* self)
    {
    }
    internal static unsafe void DestroyEmpty(std.zx* self)
    {
    }
    internal static unsafe std.zd* GetDeleterRef(std.zs* self)
    {
        return (std.zd*)self;
    }
    internal static unsafe std.zc* GetDeleterRef(std.zt* self)
    {
        return (std.zc*)self;
    }
    internal static unsafe void SetShared(std.zn* self, Snack.windows.CommctrlGuard* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe void SetShared(std.zm* self, Snack.windows.GdiPlusGuard* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe Snack.windows.GdiPlusGuard** Forward(Snack.windows.GdiPlusGuard** _Arg)
    {
        return _Arg;
    }
    internal static unsafe Snack.windows.CommctrlGuard** Forward(Snack.windows.CommctrlGuard** _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.zd* Forward(std.zd* _Val)
    {
        return _Val;
    }
    internal static unsafe std.zd* Move(std.zd* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Copies the guard pointer from *pointer into slot 0. _Val1 is never read, which matches
    /// GetDeleter returning the holder's own address.
    /// </summary>
    internal static unsafe std.zs* Construct(std.zs* self, std._One_then_variadic_args_t tag, std.zd* _Val1, Snack.windows.GdiPlusGuard** pointer)
    {
        *(int*)self = *(int*)pointer;
        return self;
    }
    internal static unsafe std.zc* Forward(std.zc* _Val)
    {
        return _Val;
    }
    internal static unsafe std.zc* Move(std.zc* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.zt* Construct(std.zt* self, std._One_then_variadic_args_t tag, std.zc* _Val1, Snack.windows.CommctrlGuard** pointer)
    {
        *(int*)self = *(int*)pointer;
        return self;
    }
    /// <summary>
    /// Stores *_New_val into *_Val and returns the previous value, leaving *_New_val unchanged. For
    /// example, old A and new B give *_Val = B, a return value of A, and *_New_val still B.
    /// </summary>
    internal static unsafe Snack.windows.GdiPlusGuard* Exchange(Snack.windows.GdiPlusGuard** _Val, Snack.windows.GdiPlusGuard** _New_val)
    {
        int old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (Snack.windows.GdiPlusGuard*)old;
    }
    internal static unsafe Snack.windows.CommctrlGuard* Exchange(Snack.windows.CommctrlGuard** _Val, Snack.windows.CommctrlGuard** _New_val)
    {
        int old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (Snack.windows.CommctrlGuard*)old;
    }
    internal static unsafe std.zd* AddressOf(std.zd* _Arg)
    {
        return _Arg;
    }
    internal static unsafe Snack.windows.GdiPlusGuard** AddressOf(Snack.windows.GdiPlusGuard** _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.zc* AddressOf(std.zc* _Arg)
    {
        return _Arg;
    }
    internal static unsafe Snack.windows.CommctrlGuard** AddressOf(Snack.windows.CommctrlGuard** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// The size is read from offset 4 and the data pointer from offset 8; neither getter changes
    /// ownership of the buffer.
    /// </summary>
    internal static unsafe uint GetSize(Garsatra.Native.NativeBinaryResource* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }
    internal static unsafe byte* GetData(Garsatra.Native.NativeBinaryResource* self)
    {
        return (byte*)(*(int*)((nint)self + 8));
    }
    /// <summary>
    /// The icon's layout is bitmap handle at offset 4, width at 8 and height at 12.
    /// </summary>
    internal static unsafe HBITMAP__* GetBitmap(Garsatra.Native.NativeEditorIcon* self)
    {
        return (HBITMAP__*)(*(int*)((nint)self + 4));
    }
    internal static unsafe int GetWidth(Garsatra.Native.NativeEditorIcon* self)
    {
        return *(int*)((nint)self + 8);
    }
    internal static unsafe int GetHeight(Garsatra.Native.NativeEditorIcon* self)
    {
        return *(int*)((nint)self + 12);
    }
    /// <summary>
    /// Zeroes both slots like the one-argument overload; the extra pointer argument is never read.
    /// </summary>
    internal static unsafe std.sg* InitializeEmpty(std.sg* self, void* unused)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.tj* InitializeEmpty(std.tj* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Moves both slots from _Right into self and zeroes _Right, leaving it empty. Self's previous
    /// contents are overwritten, not released. For example, self {0,0} and _Right {P,C} become self
    /// {P,C} and _Right {0,0}.
    /// </summary>
    internal static unsafe std.sg* MoveFrom(std.sg* self, std.sg* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.sg* InitializeEmpty(std.sg* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe HBITMAP__** Forward(HBITMAP__** _Arg)
    {
        return _Arg;
    }
    internal static unsafe int* Forward(int* _Arg)
    {
        return _Arg;
    }
    internal static unsafe Garsatra.Native.NativeEditorIcon* Forward(Garsatra.Native.NativeEditorIcon* _Val)
    {
        return _Val;
    }
    internal static unsafe void SetShared(std.sg* self, Garsatra.Native.NativeEditorIcon* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe std.sg* Forward(std.sg* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same transfer as MoveFrom(sg), but no value is returned.
    /// </summary>
    internal static unsafe void MoveFrom(std.tj* self, std.tj* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// The image's layout is width at offset 4, height at 8, stride at 12 and pixel pointer at 16,
    /// each read as 32 bits.
    /// </summary>
    internal static unsafe uint GetWidth(Garsatra.Native.NativeEditorImage* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }
    internal static unsafe uint GetHeight(Garsatra.Native.NativeEditorImage* self)
    {
        return (uint)(*(int*)((nint)self + 8));
    }
    internal static unsafe uint GetStride(Garsatra.Native.NativeEditorImage* self)
    {
        return (uint)(*(int*)((nint)self + 12));
    }
    internal static unsafe void* GetPixels(Garsatra.Native.NativeEditorImage* self)
    {
        return (void*)(*(int*)((nint)self + 16));
    }
    /// <summary>
    /// The allocator carries no state that this code reads, so copying simply returns self and
    /// ignores _Al.
    /// </summary>
    internal static unsafe std.bx* CopyAllocator(std.bx* self, std.bx* _Al)
    {
        return self;
    }
    /// <summary>
    /// NativeGarsatraImage uses the same offsets as NativeEditorImage: width 4, height 8, stride
    /// 12, pixels 16.
    /// </summary>
    internal static unsafe uint GetWidth(Garsatra.Native.NativeGarsatraImage* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }
    internal static unsafe uint GetHeight(Garsatra.Native.NativeGarsatraImage* self)
    {
        return (uint)(*(int*)((nint)self + 8));
    }
    internal static unsafe uint GetStride(Garsatra.Native.NativeGarsatraImage* self)
    {
        return (uint)(*(int*)((nint)self + 12));
    }
    internal static unsafe void* GetPixels(Garsatra.Native.NativeGarsatraImage* self)
    {
        return (void*)(*(int*)((nint)self + 16));
    }
    /// <summary>
    /// Operates only on the part at offset 104 of self: eax runs first, then eoh on the same
    /// address viewed as std.acu.
    /// </summary>
    internal static unsafe void Destroy(std.ack* self)
    {
        std.ack* inner = (std.ack*)((nint)self + 104);
        eax(inner);
        eoh((std.acu*)inner);
    }
    /// <summary>
    /// Tries to step back one position and store _Meta there, returning 0 for _Meta of -1, _Meta
    /// itself on success, and -1 on failure. For example, _Meta 65 with 65 just before next
    /// succeeds and returns 65.
    /// </summary>
    internal static unsafe int PutBackFail(std.acl* self, int _Meta)
    {
        sbyte* next = eos((std.adc*)self);
        // Addresses are compared as unsigned values; a null next, or one not above the result of
        // eot, fails at once.
        if (next != null && (nuint)(nint)next > (nuint)(nint)eot((std.adc*)self))
        {
            // Three cases accept: _Meta is -1, its low byte equals the byte just before next, or
            // the bit with value 2 in the int at offset 60 is clear. When that bit is set, a
            // mismatched byte returns -1.
            if (_Meta == -1 || (sbyte)_Meta == *(sbyte*)((nint)next - 1) || (*(int*)((nint)self + 60) & 2) == 0)
            {
                // eop is called with -1 before the write, so the byte goes to wherever eos points
                // after that call.
                eop((std.adc*)self, -1);
                if (_Meta != -1)
                {
                    *eos((std.adc*)self) = (sbyte)_Meta;
                }
                // On success -1 is reported as 0, so a successful call never returns the same
                // value as Eof.
                return _Meta == -1 ? 0 : _Meta;
            }
        }
        return -1;
    }
    /// <summary>
    /// Uses a threshold of 16 at offset 20: values of 15 or less read inline text from offset 0,
    /// and 16 or more follow the pointer in the first 4 bytes.
    /// </summary>
    internal static unsafe sbyte* GetCharPointer(std.bl* self)
    {
        sbyte* text = (sbyte*)self;
        if (16u <= (uint)(*(int*)((nint)self + 20)))
        {
            text = (sbyte*)(*(int*)self);
        }
        return text;
    }
    internal static unsafe sbyte* Forward(sbyte* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Adds the 64-bit values at offsets 0 and 8; for example, 100 and 24 give 124.
    /// </summary>
    internal static unsafe long GetPosition(std.acm* self)
    {
        return *(long*)((nint)self + 8) + *(long*)self;
    }
    /// <summary>
    /// Uses the same rule as GetCharPointer(std.bl), with an inline buffer below 16 and a pointer
    /// at 16 or more.
    /// </summary>
    internal static unsafe sbyte* GetCharPointer(std.bw* self)
    {
        sbyte* text = (sbyte*)self;
        if (16u <= (uint)(*(int*)((nint)self + 20)))
        {
            text = (sbyte*)(*(int*)self);
        }
        return text;
    }
    /// <summary>
    /// Like CopyAllocator(std.bx), this returns self and never reads _Al.
    /// </summary>
    internal static unsafe std.bz* CopyAllocator(std.bz* self, std.bz* _Al)
    {
        return self;
    }
    /// <summary>
    /// -1 is the end marker, and ToIntType never produces it for any byte.
    /// </summary>
    internal static int Eof()
    {
        return -1;
    }
    /// <summary>
    /// Maps the end marker -1 to 0 and passes every other value through unchanged.
    /// </summary>
    internal static unsafe int GetPosType(int* _Meta)
    {
        int value = *_Meta;
        return value == -1 ? 0 : value;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool comparePosTypes(int* _Left, int* _Right)
    {
        return *_Left == *_Right;
    }
    /// <summary>
    /// Widening through byte maps sbyte -1 (0xFF) to 255, so no character value can equal Eof.
    /// </summary>
    internal static unsafe int ToIntType(sbyte* _Ch)
    {
        return (byte)(*_Ch);
    }
    /// <summary>
    /// Keeps only the low 8 bits: 0x141 becomes 0x41 and 255 becomes -1.
    /// </summary>
    internal static unsafe sbyte GetByteFromPos(int* _Meta)
    {
        return (sbyte)(*_Meta);
    }
    /// <summary>
    /// The MarshalAs U1 attribute returns the bool as one byte; the chars are compared as signed
    /// values, so 0x80 and -128 count as equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fncompare_eq(sbyte* _Left, sbyte* _Right)
    {
        return *_Left == *_Right;
    }
}
