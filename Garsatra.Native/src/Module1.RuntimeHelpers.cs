internal partial class Module1 {
    /// <summary>
    /// Forwards the same pointer to __ExceptionPtrDestroy and touches no other state.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* self) {
        __ExceptionPtrDestroy(self);
    }

    /// <summary>
    /// Copies _Rhs into self through __ExceptionPtrCopy and returns self, so the call can be
    /// chained like an assignment expression.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    /// <summary>
    /// Copies only the first pointer-sized word of the parent into the iterator. A null parent
    /// leaves that word null instead of being dereferenced.
    /// </summary>
    internal static unsafe void InitIteratorProxy(std._Iterator_base12* self, std._Container_base12* _Parent) {
        if (_Parent != null) {
            *(void**)self = *(void**)_Parent;
        } else {
            *(void**)self = null;
        }
    }
    
    /// <summary>
    /// Follows the HRESULT_FROM_WIN32 rule. Values that are zero or have the top bit set pass
    /// through unchanged; any other value keeps its low 16 bits under the 0x8007 prefix.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x) {
        // Casting to int makes every code at or above 0x80000000 negative, so such codes come back
        // as they are. So does 0, e.g. 0 stays 0.
        if ((int)x <= 0) {
            return (int)x;
        }
        // Example: x = 5 gives (5 & 0xFFFF) | 0x80070000 = 0x80070005, a negative int. Bits above
        // the low 16 are dropped, so 0x12345 becomes 0x80072345.
        return (int)((x & 0xFFFFu) | 0x80070000u);
    }

    /// <summary>
    /// Placement form: the size is ignored and the caller-supplied address is handed back
    /// unchanged, so no memory is obtained here.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where) {
        return _Where;
    }

    /// <summary>
    /// memmove counts bytes, so the character count is doubled; 3 characters move 6 bytes. Because
    /// memmove is used, overlapping ranges are allowed.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N) {
        return (char*)memmove(_S1, _S2, _N << 1);
    }

    /// <summary>
    /// Rounds toward positive infinity by way of double: 1.2f gives 2f and -1.5f gives -1f.
    /// </summary>
    internal static float ceilf(float _X) {
        return (float)System.Math.Ceiling(_X);
    }

    internal static int IntMaxValue() {
        return int.MaxValue;
    }

    /// <summary>
    /// Folds each byte in as FNV-1a does (xor, then multiply by the FNV prime), starting from the
    /// caller's running value. A zero count returns _Val untouched. HashKey runs the same step over
    /// four bytes from the offset basis.
    /// </summary>
    internal static unsafe uint FnvAppendBytes(uint _Val, byte* _First, uint _Count) {
        for (uint index = 0u; index < _Count; index++) {
            // Relies on uint multiplication wrapping modulo 2^32. For example, starting from 0, a
            // byte of 1 gives 1 * 16777619 = 16777619.
            _Val = (_First[index] ^ _Val) * 16777619u;
        }
        return _Val;
    }

    internal static unsafe void* AllocateBytes(uint _Bytes) {
        return @new(_Bytes);
    }

    /// <summary>
    /// Identity conversion: the length comes back unchanged.
    /// </summary>
    internal static uint ConvertSize(uint _Len) {
        return _Len;
    }

    /// <summary>
    /// Has no body, so calling it leaves self untouched. The allocator, adopt and release helpers
    /// just below are empty in the same way.
    /// </summary>
    internal static unsafe void ConstructContainerBase(std._Container_base0* self) {
    }

    internal static unsafe void AllocContainerProxy(std._Container_base0* self, std._Fake_allocator* allocator) {
    }

    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* owner) {
    }

    /// <summary>
    /// Returns self without reading the allocator or container arguments.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* ConstructFakeProxy(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container) {
        return self;
    }

    internal static unsafe void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* self) {
    }

    internal static unsafe void DestroyRefCountBase(std._Ref_count_base* self) {
    }

    /// <summary>
    /// Returns null for every requested type, so callers of this base never receive a deleter.
    /// </summary>
    internal static unsafe void* GetDeleter(std._Ref_count_base* self, type_info* type) {
        return null;
    }

    /// <summary>
    /// Sets the two 32-bit fields at offsets 4 and 8 to 1 and leaves the first word alone, so a
    /// fresh object starts with both fields at one.
    /// </summary>
    internal static unsafe std._Ref_count_base* ConstructRefCountBase(std._Ref_count_base* self) {
        *(int*)((byte*)self + 4) = 1;
        *(int*)((byte*)self + 8) = 1;
        return self;
    }

    /// <summary>
    /// Stores nothing; the object's bytes stay as they were and self is returned.
    /// </summary>
    internal static unsafe std.ez* ConstructEmpty(std.ez* self) {
        return self;
    }

    /// <summary>
    /// Nothing is read from other, so this assignment copies no data; self is returned for
    /// chaining.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.ez* AssignEmpty(std.ez* self, std.ez* other) {
        return self;
    }

    /// <summary>
    /// Calls enl on one less than the input and adds one back. For _Value = 0 the subtraction wraps
    /// to 4294967295 before enl sees it.
    /// </summary>
    internal static uint RoundUpValue(uint _Value) {
        return enl(_Value - 1u) + 1u;
    }

    /// <summary>
    /// Writes the three flags as single bytes at offsets 0, 1 and 2, matching the one-byte U1
    /// marshalling of each bool parameter.
    /// </summary>
    internal static unsafe Snack.CropAppearance* ConstructCropAppearance(Snack.CropAppearance* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool an_is_magnifier_visible, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool an_is_hint_visible, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool a_highlight_windows) {
        *(bool*)self = an_is_magnifier_visible;
        *(bool*)((byte*)self + 1) = an_is_hint_visible;
        *(bool*)((byte*)self + 2) = a_highlight_windows;
        return self;
    }

    /// <summary>
    /// Copies both 32-bit floats (offsets 0 and 4) from size into self and returns self.
    /// Self-assignment gives the same values, because each field is read just before it is written.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Gdiplus.SizeF* AssignSizeF(Gdiplus.SizeF* self, Gdiplus.SizeF* size) {
        *(float*)self = *(float*)size;
        *(float*)((byte*)self + 4) = *(float*)((byte*)size + 4);
        return self;
    }

    /// <summary>
    /// Same two-field copy as AssignSizeF, but with ints.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Gdiplus.Size* AssignSize(Gdiplus.Size* self, Gdiplus.Size* size) {
        *(int*)self = *(int*)size;
        *(int*)((byte*)self + 4) = *(int*)((byte*)size + 4);
        return self;
    }

    /// <summary>
    /// Copies the two float fields at offsets 0 and 4 one at a time, then returns self.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Gdiplus.PointF* AssignPointF(Gdiplus.PointF* self, Gdiplus.PointF* point) {
        *(float*)self = *(float*)point;
        *(float*)((byte*)self + 4) = *(float*)((byte*)point + 4);
        return self;
    }

    /// <summary>
    /// Integer counterpart of AssignPointF.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Gdiplus.Point* AssignPoint(Gdiplus.Point* self, Gdiplus.Point* point) {
        *(int*)self = *(int*)point;
        *(int*)((byte*)self + 4) = *(int*)((byte*)point + 4);
        return self;
    }

    /// <summary>
    /// The native handle slot is nulled first, so it holds null unless GdipCloneStringFormat writes
    /// a cloned handle into it. The call's status is then stored at offset 4 rather than returned.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Gdiplus.StringFormat* CopyStringFormat(Gdiplus.StringFormat* self, Gdiplus.StringFormat* source) {
        *(Gdiplus.GpStringFormat**)self = null;
        *(Gdiplus.Status*)((byte*)self + 4) = GdipCloneStringFormat(*(Gdiplus.GpStringFormat**)source, (Gdiplus.GpStringFormat**)self);
        return self;
    }

    /// <summary>
    /// Only the pointer in the first word is replaced; the status at offset 4 is left as it was.
    /// </summary>
    internal static unsafe void SetNativePath(Gdiplus.GraphicsPath* self, Gdiplus.GpPath* nativePath) {
        *(Gdiplus.GpPath**)self = nativePath;
    }

    /// <summary>
    /// Records a status only when it is not Ok, so an error already stored at offset 4 survives
    /// later successful calls. The given status is returned either way.
    /// </summary>
    internal static unsafe Gdiplus.Status SetPathStatus(Gdiplus.GraphicsPath* self, Gdiplus.Status status) {
        if (status != Gdiplus.Status.Ok) {
            *(Gdiplus.Status*)((byte*)self + 4) = status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }

    /// <summary>
    /// Raises the exception with no arguments: a count of 0 and a null argument array.
    /// </summary>
    internal static unsafe void RaiseExceptionCode(uint dwExceptionCode, uint dwExceptionFlags) {
        RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
    }

    /// <summary>
    /// Stores the HRESULT in the first 32-bit field and returns self.
    /// </summary>
    internal static unsafe ATL.CAtlException* ConstructAtlException(ATL.CAtlException* self, int hr) {
        *(int*)self = hr;
        return self;
    }

    /// <summary>
    /// Has no body; the actual setup happens in InitCriticalSection, which InitWinModule calls.
    /// </summary>
    internal static unsafe void ConstructCriticalSection(ATL.CComCriticalSection* self) {
    }

    /// <summary>
    /// Returns 0 when enm gives a non-zero result. Otherwise it converts GetLastError through
    /// HRESULT_FROM_WIN32, e.g. error 8 becomes 0x80070008.
    /// </summary>
    internal static unsafe int InitCriticalSection(ATL.CComCriticalSection* self) {
        int hr = 0;
        if (enm((_RTL_CRITICAL_SECTION*)self, 0u, 0u) == 0) {
            hr = HRESULT_FROM_WIN32(GetLastError());
        }
        return hr;
    }

    /// <summary>
    /// Always returns 0, since DeleteCriticalSection reports no error.
    /// </summary>
    internal static unsafe int TermCriticalSection(ATL.CComCriticalSection* self) {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
        return 0;
    }

    /// <summary>
    /// Reads the instance handle stored at offset 4; the first word is skipped.
    /// </summary>
    internal static unsafe HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* self) {
        return *(HINSTANCE__**)((byte*)self + 4);
    }

    /// <summary>
    /// The copy is made before self is written, so copying an object onto itself still reads the
    /// original string. A null source yields a null copy without calling bno. Only a non-null
    /// source whose copy comes back null leads to bno with the fixed negative code.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComBSTR* CopyBstr(ATL.CComBSTR* self, ATL.CComBSTR* src) {
        char* copy = BstrCopy(src);
        *(char**)self = copy;
        if (*(char**)src != null && copy == null) {
            bno(-2147024882);
        }
        return self;
    }

    /// <summary>
    /// Pairing SysAllocStringByteLen with SysStringByteLen copies the exact byte length, so
    /// embedded null characters survive. A null source returns null without allocating.
    /// </summary>
    internal static unsafe char* BstrCopy(ATL.CComBSTR* self) {
        char* text = *(char**)self;
        if (text == null) {
            return null;
        }
        return SysAllocStringByteLen((sbyte*)text, SysStringByteLen(text));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBstrNull(ATL.CComBSTR* self) {
        return *(char**)self == null;
    }

    /// <summary>
    /// The type field is zeroed before VariantCopy, which clears the destination's existing
    /// contents, so the destination must start in a defined empty state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComVariant* ConstructVariantCopy(ATL.CComVariant* self, ATL.CComVariant* varSrc) {
        *(short*)self = 0;
        int hr = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        // On failure the object is left holding the failing HRESULT: the first short is set to 10
        // and the code is stored at offset 8. bno is then called with the same code.
        if (hr < 0) {
            *(short*)self = 10;
            *(int*)((byte*)self + 8) = hr;
            bno(hr);
        }
        return self;
    }

    /// <summary>
    /// Returns VariantCopy's HRESULT to the caller without raising anything.
    /// </summary>
    internal static unsafe int VariantCopyNoThrow(ATL.CComVariant* self, tagVARIANT* pSrc) {
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    /// <summary>
    /// Same failure handling as ConstructVariantCopy, but the type field is not reset first, so
    /// self must already hold a valid variant.
    /// </summary>
    internal static unsafe void VariantCopyOrThrow(ATL.CComVariant* self, tagVARIANT* pSrc) {
        int hr = VariantCopy((tagVARIANT*)self, pSrc);
        if (hr < 0) {
            *(short*)self = 10;
            *(int*)((byte*)self + 8) = hr;
            bno(hr);
        }
    }

    /// <summary>
    /// Reads the source handle before clearing it, so moving an object onto itself keeps the
    /// handle: handle = h, source = null, then self = h. Any handle self held earlier is
    /// overwritten.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CHandle* MoveHandle(ATL.CHandle* self, ATL.CHandle* source) {
        void* handle = *(void**)source;
        *(void**)source = null;
        *(void**)self = handle;
        return self;
    }

    /// <summary>
    /// Stores the handle without looking at the previous value.
    /// </summary>
    internal static unsafe void AttachHandle(ATL.CHandle* self, void* handle) {
        *(void**)self = handle;
    }

    /// <summary>
    /// Hands the stored handle to the caller and nulls the field; a second call therefore returns
    /// null.
    /// </summary>
    internal static unsafe void* DetachHandle(ATL.CHandle* self) {
        void* handle = *(void**)self;
        *(void**)self = null;
        return handle;
    }

    /// <summary>
    /// Returns self without initialising anything.
    /// </summary>
    internal static unsafe ATL.CAtlReleaseManagedClassFactories* ConstructReleaseFactories(ATL.CAtlReleaseManagedClassFactories* self) {
        return self;
    }

    internal static unsafe void RegisterReleaseFactoriesAtExit() {
        _atexit_m(&bpy);
    }

    /// <summary>
    /// Key's handle, its 32-bit value at offset 4 and its pointer at offset 8 are all read before
    /// key is cleared. A self-move therefore leaves the object unchanged; otherwise key ends up
    /// null and zero and self takes over its values.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CRegKey* MoveRegKey(ATL.CRegKey* self, ATL.CRegKey* key) {
        uint samWow64 = *(uint*)((byte*)key + 4);
        ATL.CAtlTransactionManager* transactionManager = *(ATL.CAtlTransactionManager**)((byte*)key + 8);
        HKEY__* keyHandle = *(HKEY__**)key;
        *(HKEY__**)key = null;
        *(uint*)((byte*)key + 4) = 0u;
        *(ATL.CAtlTransactionManager**)((byte*)key + 8) = null;
        *(HKEY__**)self = keyHandle;
        *(uint*)((byte*)self + 4) = samWow64;
        *(ATL.CAtlTransactionManager**)((byte*)self + 8) = transactionManager;
        return self;
    }

    /// <summary>
    /// Returns the handle and resets all three fields, so the object then looks as if no key were
    /// attached.
    /// </summary>
    internal static unsafe HKEY__* DetachRegKey(ATL.CRegKey* self) {
        HKEY__* keyHandle = *(HKEY__**)self;
        *(HKEY__**)self = null;
        *(uint*)((byte*)self + 4) = 0u;
        *(ATL.CAtlTransactionManager**)((byte*)self + 8) = null;
        return keyHandle;
    }

    /// <summary>
    /// The offset-4 value and offset-8 pointer are reset rather than kept from any earlier key, and
    /// the old handle is simply replaced.
    /// </summary>
    internal static unsafe void AttachRegKey(ATL.CRegKey* self, HKEY__* hKey) {
        *(HKEY__**)self = hKey;
        *(uint*)((byte*)self + 4) = 0u;
        *(ATL.CAtlTransactionManager**)((byte*)self + 8) = null;
    }

    /// <summary>
    /// Checks before writing anything: a null pointer or a first int other than 44 returns the same
    /// negative HRESULT. Otherwise the int at offset 28 is zeroed and the result of initialising
    /// the critical section at offset 4 is returned.
    /// </summary>
    internal static unsafe int InitWinModule(ATL._ATL_WIN_MODULE70* pWinModule) {
        if (pWinModule == null) {
            return -2147024809;
        }
        if (*(int*)pWinModule != 44) {
            return -2147024809;
        }
        *(int*)((byte*)pWinModule + 28) = 0;
        return InitCriticalSection((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
    }

    /// <summary>
    /// Reinterprets self as std.fu and hands it to bsd; DestroyHandlerStorage makes the same call
    /// directly.
    /// </summary>
    internal static unsafe void DestroyHandlerFunction(std.fq* self) {
        bsd((std.fu*)self);
    }

    /// <summary>
    /// Same pattern as DestroyHandlerFunction, using std.ft and bsc, which matches
    /// DestroyListenerStorage.
    /// </summary>
    internal static unsafe void DestroyListenerFunction(std.fr* self) {
        bsc((std.ft*)self);
    }

    /// <summary>
    /// Forwards the native result pointer unchanged to CropManager.CropFinished.
    /// </summary>
    internal static unsafe void OnCropFinished(Snack.CropResult* native_result) {
        Garsatra.Native.CropManager.CropFinished(native_result);
    }

    /// <summary>
    /// Formats the low three bytes of color as six hex digits, lowest byte first; the top byte is
    /// ignored.
    /// </summary>
    internal static void OnColorCopied(uint color) {
        // Example: color 0x00332211 gives "11" + "22" + "33" = "112233". X2 pads each byte, so
        // 0x000A0B0C gives "0C0B0A".
        string hex = string.Format("{0:X2}{1:X2}{2:X2}", (byte)color, (byte)(color >> 8), (byte)(color >> 16));
        Garsatra.Native.CropManager.OnColorCopy.Invoke(hex);
    }

    /// <summary>
    /// Compares only the first word of each iterator; IteratorsEqual returns the exact opposite.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorsDiffer(std.fs* self, std.fs* _Right) {
        return *(void**)self != *(void**)_Right;
    }

    internal static unsafe void DestroyListenerStorage(std.ft* self) {
        bsc(self);
    }

    internal static unsafe void DestroyHandlerStorage(std.fu* self) {
        bsd(self);
    }

    /// <summary>
    /// Follows self's first word to the handler container, then compares the container's words at
    /// offsets 4 and 8. If they differ, bsa gets the handler; if they are equal, bxa also gets the
    /// offset-4 pointer. PushBackHandler holds the same logic.
    /// </summary>
    internal static unsafe void AddHandlerFunction(Snack.fv* self, std.fq* handler) {
        std.hd* handlers = *(std.hd**)self;
        std.fq* last = *(std.fq**)((byte*)handlers + 4);
        if (last != *(std.fq**)((byte*)handlers + 8)) {
            bsa(handlers, handler);
        } else {
            bxa(handlers, last, handler);
        }
    }

    /// <summary>
    /// Calls bmx on the pointer at offset 4 only when it is non-null. The word at offset 0 is not
    /// read.
    /// </summary>
    internal static unsafe void ReleaseSharedState(std.fw* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Same null-guarded release as ReleaseSharedState, applied to a std.fx.
    /// </summary>
    internal static unsafe void ReleaseCropManager(std.fx* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Copies both words from _Right into self, then nulls _Right's words, so _Right is left empty.
    /// </summary>
    internal static unsafe std.fx* MoveCropManager(std.fx* self, std.fx* _Right) {
        *(void**)self = *(void**)_Right;
        *(void**)((byte*)self + 4) = *(void**)((byte*)_Right + 4);
        *(void**)_Right = null;
        *(void**)((byte*)_Right + 4) = null;
        return self;
    }

    /// <summary>
    /// Writes the pointer at offset 4 of self into the caller-supplied result and returns result.
    /// </summary>
    internal static unsafe std.fz* GetFirstIterator(std.fy* self, std.fz* result) {
        *(void**)result = *(void**)((byte*)self + 4);
        return result;
    }

    /// <summary>
    /// Hands the buffer to the caller and nulls the field, so a later FreeBuffer passes null to enk
    /// instead of the returned buffer.
    /// </summary>
    internal static unsafe sbyte* ReleaseBuffer(msclr.interop.details.ga* self) {
        sbyte* buffer = *(sbyte**)self;
        *(sbyte**)self = null;
        return buffer;
    }

    internal static unsafe sbyte* GetBuffer(msclr.interop.details.ga* self) {
        return *(sbyte**)self;
    }

    /// <summary>
    /// Passes the current buffer to enk; the field is not cleared, so GetBuffer still returns the
    /// same address afterwards.
    /// </summary>
    internal static unsafe void FreeBuffer(msclr.interop.details.ga* self) {
        enk(*(sbyte**)self);
    }

    internal static unsafe msclr.interop.details.ga* ConstructBuffer(msclr.interop.details.ga* self, uint _size) {
        *(sbyte**)self = (sbyte*)ens(_size);
        return self;
    }

    /// <summary>
    /// Accepts only 0 &lt;= nIndex &lt; the count at offset 4. With 5 elements, index 4 returns
    /// base + 8 bytes (four ushorts), while -1 or 5 raises the exception. The null return is
    /// reached only if that raise returns.
    /// </summary>
    internal static unsafe ushort* GetElementAt(ATL.gs* self, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)self + 4)) {
            return *(ushort**)self + nIndex;
        }
        RaiseExceptionCode(3221225612u, 1u);
        return null;
    }

    /// <summary>
    /// Frees the data only when present and nulls the pointer, then zeros both ints at offsets 4
    /// and 8. A second call finds null and only re-zeros the two ints.
    /// </summary>
    internal static unsafe void RemoveAllElements(ATL.gs* self) {
        void* data = *(void**)self;
        if (data != null) {
            free(data);
            *(void**)self = null;
        }
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
    }

    /// <summary>
    /// Returns the same count that GetElementAt checks indexes against.
    /// </summary>
    internal static unsafe int GetElementCount(ATL.gs* self) {
        return *(int*)((byte*)self + 4);
    }

    /// <summary>
    /// Produces the same state RemoveAllElements leaves behind: null data and both ints zero.
    /// </summary>
    internal static unsafe ATL.gs* ConstructArray(ATL.gs* self) {
        *(void**)self = null;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Listener version of AddHandlerFunction: brx is called when the container's words at offsets
    /// 4 and 8 differ, and bww with the offset-4 pointer when they are equal.
    /// </summary>
    internal static unsafe void AddListenerFunction(Snack.gz* self, std.fr* handler) {
        std.hc* listeners = *(std.hc**)self;
        std.fr* last = *(std.fr**)((byte*)listeners + 4);
        if (last != *(std.fr**)((byte*)listeners + 8)) {
            brx(listeners, handler);
        } else {
            bww(listeners, last, handler);
        }
    }

    internal static unsafe void ReleaseSharedBlock(std.ha* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Sets both words to null, the same state MoveCropManagerHolder leaves in its source.
    /// </summary>
    internal static unsafe std.hb* ConstructEmptyManagerHolder(std.hb* self) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        return self;
    }

    /// <summary>
    /// Empty, as are the three string destroy methods that follow; nothing is released through
    /// them.
    /// </summary>
    internal static unsafe void DestroyWideStringStorage(std.br* self) {
    }

    internal static unsafe void DestroyNarrowStringStorage(std.bs* self) {
    }

    internal static unsafe void DestroyWideString(std.bv* self) {
    }

    internal static unsafe void DestroyNarrowString(std.bw* self) {
    }

    /// <summary>
    /// Same branch as AddListenerFunction, on a container passed directly.
    /// </summary>
    internal static unsafe void PushBackListener(std.hc* self, std.fr* _Val) {
        std.fr* last = *(std.fr**)((byte*)self + 4);
        if (last != *(std.fr**)((byte*)self + 8)) {
            brx(self, _Val);
        } else {
            bww(self, last, _Val);
        }
    }

    /// <summary>
    /// Takes exactly the same path as PushBackListener.
    /// </summary>
    internal static unsafe void PushBackListenerMove(std.hc* self, std.fr* value) {
        std.fr* last = *(std.fr**)((byte*)self + 4);
        if (last != *(std.fr**)((byte*)self + 8)) {
            brx(self, value);
        } else {
            bww(self, last, value);
        }
    }

    /// <summary>
    /// Handler counterpart of PushBackListener, choosing between bsa and bxa.
    /// </summary>
    internal static unsafe void PushBackHandler(std.hd* self, std.fq* _Val) {
        std.fq* last = *(std.fq**)((byte*)self + 4);
        if (last != *(std.fq**)((byte*)self + 8)) {
            bsa(self, _Val);
        } else {
            bxa(self, last, _Val);
        }
    }

    /// <summary>
    /// Takes exactly the same path as PushBackHandler.
    /// </summary>
    internal static unsafe void PushBackHandlerMove(std.hd* self, std.fq* value) {
        std.fq* last = *(std.fq**)((byte*)self + 4);
        if (last != *(std.fq**)((byte*)self + 8)) {
            bsa(self, value);
        } else {
            bxa(self, last, value);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorsEqual(std.fs* self, std.fs* _Right) {
        return *(void**)self == *(void**)_Right;
    }

    /// <summary>
    /// Same null-guarded bmx call as ReleaseSharedState.
    /// </summary>
    internal static unsafe void ReleaseSharedEntry(std.he* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Swaps the manager pointer and the offset-4 pointer between the two objects without calling
    /// bmx, so no release happens on either side.
    /// </summary>
    internal static unsafe void SwapCropManager(std.fx* self, std.fx* _Other) {
        Snack.ICropManager* manager = *(Snack.ICropManager**)self;
        *(Snack.ICropManager**)self = *(Snack.ICropManager**)_Other;
        *(Snack.ICropManager**)_Other = manager;
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        *(std._Ref_count_base**)((byte*)self + 4) = *(std._Ref_count_base**)((byte*)_Other + 4);
        *(std._Ref_count_base**)((byte*)_Other + 4) = rep;
    }

    internal static unsafe void ReleaseCropManagerHolder(std.hb* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Delegates entirely to btu.
    /// </summary>
    internal static unsafe void DestroyBucketVector(std.hf* self) {
        btu(self);
    }

    /// <summary>
    /// Copies self's first word into the caller's iterator storage; GetListHeadIterator does the
    /// same into a std.et.
    /// </summary>
    internal static unsafe std.fz* GetListHead(std.hj* self, std.fz* result) {
        *(void**)result = *(void**)self;
        return result;
    }

    internal static unsafe void DestroyList(std.hj* self) {
        bty(self);
    }

    internal static unsafe std.hi* ConstructListAllocator(std.hi* self) {
        return self;
    }

    /// <summary>
    /// Stores 0f in the first float and ignores both the hash and key-equality arguments.
    /// GetTraitsLoadFactor later returns a pointer to that float.
    /// </summary>
    internal static unsafe std.hh* ConstructHashTraits(std.hh* self, std.es _Hasharg, std.er _Keyeqarg) {
        *(float*)self = 0f;
        return self;
    }

    internal static unsafe void ReleaseSharedHolder(std.hk* self) {
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        if (rep != null) {
            bmx(rep);
        }
    }

    /// <summary>
    /// Returns self reinterpreted, since the character data starts at offset 0.
    /// </summary>
    internal static unsafe std.bx* GetWideStringData(std.bm* self) {
        return (std.bx*)self;
    }

    /// <summary>
    /// Resets to an empty string in place: 0 at offset 16, 7 at offset 20 and a terminator at
    /// offset 0. Because 7 is below WideStringPtr's threshold of 8, the in-object characters are
    /// used afterwards.
    /// </summary>
    internal static unsafe void TidyWideString(std.bm* self) {
        *(uint*)((byte*)self + 16) = 0u;
        *(uint*)((byte*)self + 20) = 7u;
        *(char*)self = '\0';
    }

    internal static unsafe void DestroyWideBuffer(std.bv._Bxty* self) {
    }

    /// <summary>
    /// A value of 8 or more at offset 20 means the first word points to the characters; below that
    /// the characters sit in the object itself. IsWideStringLarge applies the same test.
    /// </summary>
    internal static unsafe char* WideStringPtr(std.bv* self) {
        if (*(uint*)((byte*)self + 20) >= 8u) {
            return *(char**)self;
        }
        return (char*)self;
    }

    internal static unsafe std.bz* GetNarrowStringData(std.bl* self) {
        return (std.bz*)self;
    }

    /// <summary>
    /// Narrow counterpart of TidyWideString: 15 at offset 20 stays below NarrowStringPtr's
    /// threshold of 16, so the empty string sits inside the object.
    /// </summary>
    internal static unsafe void TidyNarrowString(std.bl* self) {
        *(uint*)((byte*)self + 16) = 0u;
        *(uint*)((byte*)self + 20) = 15u;
        *(sbyte*)self = 0;
    }

    /// <summary>
    /// The length excludes the terminator: "abc" gives btc a count of 3.
    /// </summary>
    internal static unsafe std.bl* AssignCString(std.bl* self, sbyte* _Ptr) {
        return btc(self, _Ptr, CStringLength(_Ptr));
    }

    internal static unsafe void DestroyNarrowBuffer(std.bw._Bxty* self) {
    }

    /// <summary>
    /// Same layout test as WideStringPtr, with a threshold of 16.
    /// </summary>
    internal static unsafe sbyte* NarrowStringPtr(std.bw* self) {
        if (*(uint*)((byte*)self + 20) >= 16u) {
            return *(sbyte**)self;
        }
        return (sbyte*)self;
    }

    internal static unsafe std.hl* GetListenerVectorBase(std.hc* self) {
        return (std.hl*)self;
    }

    /// <summary>
    /// Empty, so no element in the range from _First to _Last is touched; DestroyHandlerRange is
    /// the same.
    /// </summary>
    internal static unsafe void DestroyListenerRange(std.hc* self, std.fr* _First, std.fr* _Last) {
    }

    internal static unsafe std.hm* GetHandlerVectorBase(std.hd* self) {
        return (std.hm*)self;
    }

    internal static unsafe void DestroyHandlerRange(std.hd* self, std.fq* _First, std.fq* _Last) {
    }

    /// <summary>
    /// Keeps only the node pointer; _Plist is not stored.
    /// </summary>
    internal static unsafe std.fz* ConstructListIterator(std.fz* self, std.hg* _Pnode, std.hn* _Plist) {
        *(std.hg**)self = _Pnode;
        return self;
    }

    /// <summary>
    /// The pointer lives at offset 36. IsListenerImplLocal compares it with self, and
    /// IsListenerEmpty compares it with null.
    /// </summary>
    internal static unsafe void SetListenerImpl(std.ft* self, std.ho* _Ptr) {
        *(std.ho**)((byte*)self + 36) = _Ptr;
    }

    internal static unsafe std.ho* GetListenerImpl(std.ft* self) {
        return *(std.ho**)((byte*)self + 36);
    }

    /// <summary>
    /// True only when the offset-36 word points back at the object itself; null or any other
    /// address gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsListenerImplLocal(std.ft* self) {
        return *(void**)((byte*)self + 36) == self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsListenerEmpty(std.ft* self) {
        return *(void**)((byte*)self + 36) == null;
    }

    /// <summary>
    /// Uses the same offset-36 slot as SetListenerImpl, for the handler form.
    /// </summary>
    internal static unsafe void SetHandlerImpl(std.fu* self, std.hp* _Ptr) {
        *(std.hp**)((byte*)self + 36) = _Ptr;
    }

    internal static unsafe std.hp* GetHandlerImpl(std.fu* self) {
        return *(std.hp**)((byte*)self + 36);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsHandlerImplLocal(std.fu* self) {
        return *(void**)((byte*)self + 36) == self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsHandlerEmpty(std.fu* self) {
        return *(void**)((byte*)self + 36) == null;
    }

    /// <summary>
    /// Same two-word swap as SwapCropManager.
    /// </summary>
    internal static unsafe void SwapCropManagerHolder(std.hb* self, std.hb* _Right) {
        Snack.ICropManager* manager = *(Snack.ICropManager**)self;
        *(Snack.ICropManager**)self = *(Snack.ICropManager**)_Right;
        *(Snack.ICropManager**)_Right = manager;
        std._Ref_count_base* rep = *(std._Ref_count_base**)((byte*)self + 4);
        *(std._Ref_count_base**)((byte*)self + 4) = *(std._Ref_count_base**)((byte*)_Right + 4);
        *(std._Ref_count_base**)((byte*)_Right + 4) = rep;
    }

    /// <summary>
    /// The float sits at offset 0, so self is returned as a float pointer.
    /// </summary>
    internal static unsafe float* GetMaxLoadFactor(std.fy* self) {
        return (float*)self;
    }

    internal static unsafe std.hq* GetListNodeAllocator(std.hj* self) {
        return (std.hq*)self;
    }

    internal static unsafe std.et* GetListHeadIterator(std.hj* self, std.et* result) {
        *(void**)result = *(void**)self;
        return result;
    }

    /// <summary>
    /// Zeros the head pointer and the 32-bit value at offset 4, then allocates the head node.
    /// </summary>
    internal static unsafe std.hj* ConstructList(std.hj* self, std.hi* _Al) {
        *(void**)self = null;
        *(uint*)((byte*)self + 4) = 0u;
        // Must run after the field setup, because it overwrites the first word with the new head
        // node.
        AllocateListHead(self);
        return self;
    }

    /// <summary>
    /// Ties return _Left: with 4 and 4 the left pointer comes back, with 3 and 4 the right one.
    /// </summary>
    internal static unsafe uint* MaxOf(uint* _Left, uint* _Right) {
        if (*_Left >= *_Right) {
            return _Left;
        }
        return _Right;
    }

    internal static unsafe std.bx* GetWideStorageData(std.br* self) {
        return (std.bx*)self;
    }

    /// <summary>
    /// Matches the test in WideStringPtr: 8 or more at offset 20 selects the external pointer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWideStringLarge(std.bv* self) {
        return *(uint*)((byte*)self + 20) >= 8u;
    }

    internal static unsafe std.bz* GetNarrowStorageData(std.bs* self) {
        return (std.bz*)self;
    }

    /// <summary>
    /// Matches NarrowStringPtr's threshold of 16.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNarrowStringLarge(std.bw* self) {
        return *(uint*)((byte*)self + 20) >= 16u;
    }

    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right) {
        *_Left = *_Right;
    }

    /// <summary>
    /// _Count is already in bytes here, unlike MoveWideChars, which doubles it.
    /// </summary>
    internal static unsafe sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count) {
        return (sbyte*)memmove(_First1, _First2, _Count);
    }

    /// <summary>
    /// Scans to the first zero byte: an empty string returns 0 and "hi" returns 2.
    /// </summary>
    internal static unsafe uint CStringLength(sbyte* _First) {
        sbyte* end = _First;
        while (*end != 0) {
            end++;
        }
        return (uint)(end - _First);
    }

    internal static unsafe void AssignWideChar(char* _Left, char* _Right) {
        *_Left = *_Right;
    }

    /// <summary>
    /// Doubles the count, as wmemmove does: 5 characters become 10 bytes.
    /// </summary>
    internal static unsafe char* MoveWideChars(char* _First1, char* _First2, uint _Count) {
        return (char*)memmove(_First1, _First2, _Count << 1);
    }

    internal static unsafe std.et* ConstructUnsafeIterator(std.et* self, std.hg* _Pnode, std.hn* _Plist) {
        *(std.hg**)self = _Pnode;
        return self;
    }

    internal static unsafe std.hl* GetListenerVectorAllocator(std.ht* self) {
        return (std.hl*)self;
    }

    internal static unsafe std.hm* GetHandlerVectorAllocator(std.hu* self) {
        return (std.hm*)self;
    }

    internal static unsafe std.fs* ConstructConstIterator(std.fs* self, std.hg* _Pnode, std.hn* _Plist) {
        *(std.hg**)self = _Pnode;
        return self;
    }

    internal static unsafe std.hw* GetBucketAllocator(std.hv* self) {
        return (std.hw*)self;
    }

    /// <summary>
    /// The pointer difference in bytes, shifted right by 2, gives a count of four-byte entries:
    /// begin and end 40 bytes apart yield 10.
    /// </summary>
    internal static unsafe uint GetBucketCount(std.hf* self) {
        return (uint)((*(byte**)((byte*)self + 4) - *(byte**)self) >> 2);
    }

    /// <summary>
    /// The limit keeps _Count * 4 inside uint: 1073741823 * 4 = 4294967292, while one more would
    /// wrap to 0.
    /// </summary>
    internal static unsafe std.et* AllocateBuckets(std.hw* self, uint _Count) {
        if (_Count > 1073741823u) {
            bmd();
        }
        uint bytes = _Count * 4u;
        void* memory;
        // Requests of 4096 bytes or more go to cdh and smaller non-zero ones to @new. A zero count
        // returns null without allocating.
        if (bytes >= 4096u) {
            memory = cdh(bytes);
        } else if (bytes != 0u) {
            memory = @new(bytes);
        } else {
            memory = null;
        }
        return (std.et*)memory;
    }

    internal static unsafe std.hq* GetNodeAllocator(std.hx* self) {
        return (std.hq*)self;
    }

    /// <summary>
    /// Allocates one node and points both of its first two pointer fields back at the node itself,
    /// then stores it as self's first word, which GetListHead and GetListHeadIterator read.
    /// </summary>
    internal static unsafe void AllocateListHead(std.hj* self) {
        std.hg* head = AllocateListNodes((std.hq*)self, 1u);
        *(std.hg**)head = head;
        *(std.hg**)((byte*)head + 4) = head;
        *(std.hg**)self = head;
    }

    internal static unsafe float* GetTraitsLoadFactor(std.hh* self) {
        return (float*)self;
    }

    internal static unsafe std.hy* ConstructNodeIterator(std.hy* self, std.hg* _Pnode, std.hn* _Plist) {
        *(std.hg**)self = _Pnode;
        return self;
    }

    /// <summary>
    /// Uses 20 bytes per node. The limit keeps the product in range: 214748364 * 20 = 4294967280,
    /// while 214748365 * 20 would pass 2^32.
    /// </summary>
    internal static unsafe std.hg* AllocateListNodes(std.hq* self, uint _Count) {
        if (_Count > 214748364u) {
            bmd();
        }
        uint bytes = _Count * 20u;
        void* memory;
        // Same size split as AllocateBuckets; a single node of 20 bytes goes through @new.
        if (bytes >= 4096u) {
            memory = cdh(bytes);
        } else if (bytes != 0u) {
            memory = @new(bytes);
        } else {
            memory = null;
        }
        return (std.hg*)memory;
    }

    /// <summary>
    /// Like every ConstructTraceCategory overload below, this ignores the category name and returns
    /// self unchanged.
    /// </summary>
    internal static unsafe ATL.ia* ConstructTraceCategory(ATL.ia* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ic* ConstructTraceCategory(ATL.ic* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ig* ConstructTraceCategory(ATL.ig* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ii* ConstructTraceCategory(ATL.ii* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ik* ConstructTraceCategory(ATL.ik* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.im* ConstructTraceCategory(ATL.im* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ip* ConstructTraceCategory(ATL.ip* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ir* ConstructTraceCategory(ATL.ir* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.iu* ConstructTraceCategory(ATL.iu* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.iw* ConstructTraceCategory(ATL.iw* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.iy* ConstructTraceCategory(ATL.iy* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ja* ConstructTraceCategory(ATL.ja* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jc* ConstructTraceCategory(ATL.jc* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.je* ConstructTraceCategory(ATL.je* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jg* ConstructTraceCategory(ATL.jg* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ji* ConstructTraceCategory(ATL.ji* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jk* ConstructTraceCategory(ATL.jk* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jm* ConstructTraceCategory(ATL.jm* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jo* ConstructTraceCategory(ATL.jo* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jq* ConstructTraceCategory(ATL.jq* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.js* ConstructTraceCategory(ATL.js* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.ju* ConstructTraceCategory(ATL.ju* self, char* pszCategoryName) {
        return self;
    }

    internal static unsafe ATL.jw* ConstructTraceCategory(ATL.jw* self, char* pszCategoryName) {
        return self;
    }

    /// <summary>
    /// Releases everything through RemoveAllElements, leaving null data and both ints zero.
    /// </summary>
    internal static unsafe void DestroyArray(ATL.gs* self) {
        RemoveAllElements(self);
    }

    /// <summary>
    /// Reads the manager pointer from the first word; the word at offset 4 is ignored.
    /// </summary>
    internal static unsafe Snack.ICropManager* GetCropManager(std.fx* self) {
        return *(Snack.ICropManager**)self;
    }

    internal static unsafe std.hd* GetHandlerVector(std.jz* self) {
        return *(std.hd**)self;
    }

    /// <summary>
    /// Returns its argument unchanged. ForwardStringData, ForwardListener, ForwardHandler and both
    /// AddressOf methods do the same for their types.
    /// </summary>
    internal static unsafe std.fx* ForwardCropManager(std.fx* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies both words into self and nulls them in _Right, as MoveCropManager does, but without
    /// returning self.
    /// </summary>
    internal static unsafe void MoveCropManagerHolder(std.hb* self, std.hb* _Right) {
        *(void**)self = *(void**)_Right;
        *(void**)((byte*)self + 4) = *(void**)((byte*)_Right + 4);
        *(void**)_Right = null;
        *(void**)((byte*)_Right + 4) = null;
    }

    /// <summary>
    /// Applies FNV-1a to the four bytes of the key in memory order, starting from the offset basis.
    /// The result equals FnvAppendBytes(2166136261u, (byte*)_Keyval, 4u).
    /// </summary>
    internal static unsafe uint HashKey(std.hh* self, int* _Keyval) {
        byte* key = (byte*)_Keyval;
        uint hash = 2166136261u;
        // Because the bytes are read in memory order, the result depends on byte order; on a
        // little-endian machine the least significant byte is hashed first.
        for (int index = 0; index < 4; index++) {
            hash = (hash ^ key[index]) * 16777619u;
        }
        return hash;
    }

    internal static unsafe std.hc* GetListenerVector(std.kc* self) {
        return *(std.hc**)self;
    }

    internal static unsafe std.bx* ForwardStringData(std.bx* _Arg) {
        return _Arg;
    }

    internal static unsafe std.fr* ForwardListener(std.fr* _Arg) {
        return _Arg;
    }

    internal static unsafe std.fr* AddressOfListener(std.fr* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.fq* ForwardHandler(std.fq* _Arg) {
        return _Arg;
    }

    internal static unsafe std.fq* AddressOfHandler(std.fq* _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Sets all three words to null, so GetBucketCount on a fresh object gives (0 - 0) &gt;&gt; 2 =
    /// 0.
    /// </summary>
    internal static unsafe std.hf* ConstructBucketVector(std.hf* self, std.hi* _Al) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        *(void**)((byte*)self + 8) = null;
        return self;
    }
}
