/*
 * Adapters that let native editor code and managed editor handlers work on shared 32-bit memory
 * layouts through raw pointer offsets. Most functions are small object routines: some zero two or
 * three words to build an empty object, some release it by passing its second word to bmx when
 * that word is nonzero, and some swap or move word pairs. The append paths read the end and
 * capacity words of three-word containers and choose between building in place and calling a
 * growth routine. A second group forwards editor events by index to Garsatra.Native.Editor, and
 * ckd registers cke to run at exit through _atexit_m.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Builds a pair-like object at h. The first word gets the int that _Val1's first word points
    /// to, and the next two words are zeroed as an empty two-word member. _Val2 supplies no data,
    /// so the result depends only on _Val1.
    /// </summary>
    internal static unsafe std.kp* chb(std.kp* h, std.piecewise_construct_t __unnamed000, std.kr* _Val1, std.ez* _Val2) {
        std.fx* s;
        // _Val1 holds a pointer in its first word. That pointer is read, then dereferenced once
        // more to get the key value.
        int* t = (int*)*(int*)_Val1;
        *(int*)h = *t;
        // The second member starts 4 bytes into h. bqs zeroes the same two words, offsets 4 and 8
        // of h.
        s = (std.fx*)((nint)h + 4);
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        return h;
    }

    internal static unsafe std.et* chc(std.et* _Val) {
        return _Val;
    }

    internal static unsafe std.fr* chd(std.fr* _Arg) {
        return _Arg;
    }

    internal static unsafe std.fq* chf(std.fq* _Arg) {
        return _Arg;
    }

    internal static unsafe std.ez* chn(std.ez* h, std._Exact_args_t A_0) {
        return h;
    }

    internal static unsafe std.kz* cho(std.kz* h, int* _Arg) {
        *(int*)h = (int)_Arg;
        return h;
    }

    /// <summary>
    /// Same layout and result as chb. The two extra tag parameters only choose this overload and
    /// carry no data.
    /// </summary>
    internal static unsafe std.kp* chp(std.kp* h, std.kr* _Val1, std.ez* _Val2, std.ey __unnamed002, std.ex __unnamed003) {
        std.fx* s;
        int* t = (int*)*(int*)_Val1;
        *(int*)h = *t;
        s = (std.fx*)((nint)h + 4);
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        return h;
    }

    /// <summary>
    /// Builds an empty two-word object by zeroing offsets 0 and 4. Release routines that check
    /// offset 4 will skip an object left in this state.
    /// </summary>
    internal static unsafe std.fx* bqs(std.fx* h) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        return h;
    }

    internal static unsafe std.kr* chq(std.kr* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns the pointer held in the tuple's first word without dereferencing it. chb and chp
    /// dereference that same pointer to get their key.
    /// </summary>
    internal static unsafe int* chr(std.kr* _Tuple) {
        return (int*)*(int*)_Tuple;
    }

    /// <summary>
    /// Release pattern repeated through this file: offset 4 is read as an unsigned word and passed
    /// to bmx only when nonzero. A zero-initialized object, such as one built by bqs, cmj, cms or
    /// cmt, therefore makes no call.
    /// </summary>
    internal static unsafe void chs(std.qf* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cht(std.qg* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Writes three colour bytes at offsets 0 to 2 and sets byte 3 to 0xFF. The sbyte cast of 255
    /// stores the same bit pattern, so h = (10, 20, 30) becomes the bytes 0A 14 1E FF. The object
    /// is returned to allow chaining.
    /// </summary>
    internal static unsafe Snack.Color* chu(Snack.Color* h, byte an_r, byte a_g, byte a_b) {
        *(byte*)h = an_r;
        *(byte*)((nint)h + 1) = a_g;
        *(byte*)((nint)h + 2) = a_b;
        *(sbyte*)((nint)h + 3) = unchecked((sbyte)255);
        return h;
    }

    /// <summary>
    /// Reads the int at offset 8 of the settings block and casts it straight to Snack.Tool, with no
    /// range check. A value with no matching enum member is still returned.
    /// </summary>
    internal static unsafe Snack.Tool chz(Garsatra.Native.NativeInitialSettings* h) {
        return (Snack.Tool)(*(int*)((nint)h + 8));
    }

    /// <summary>
    /// Returns the raw byte at offset 12. This is the one byte accessor here that does not turn its
    /// value into a bool.
    /// </summary>
    internal static unsafe byte cia(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 12);
    }

    /// <summary>
    /// This accessor and the ten after it each read one byte, at offsets 13 to 23 in order, and
    /// treat any nonzero value as true. For example, a stored 2 returns true. MarshalAs U1 makes
    /// the return a single byte for native callers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cib(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 13) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cic(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 14) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cid(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 15) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cie(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 16) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cif(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 17) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cig(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 18) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cih(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 19) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cii(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 20) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cij(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 21) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cik(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 22) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cil(Garsatra.Native.NativeInitialSettings* h) {
        return *(byte*)((nint)h + 23) != 0;
    }

    /// <summary>
    /// Registers cke through _atexit_m, so cke runs during exit processing and not when ckd itself
    /// is called. Calling ckd twice registers cke twice.
    /// </summary>
    internal static unsafe void ckd() {
        _atexit_m((delegate*<void>)(&cke));
    }

    /// <summary>
    /// Clears only the first byte of the advising object and leaves any later bytes untouched.
    /// </summary>
    internal static unsafe Snack.NativeAreaAdvising* ckf(Snack.NativeAreaAdvising* h) {
        *(sbyte*)h = 0;
        return h;
    }

    /// <summary>
    /// The six functions from here cast a handler type to the type its cleanup routine expects,
    /// then forward it. The pairs are qz to rw, ra to ru, rb to rs, rc to rq, rd to ro and re to
    /// rm. Each pair must keep the same layout for the cast to hold.
    /// </summary>
    internal static unsafe void ckg(std.qz* h) {
        coa((std.rw*)h);
    }

    internal static unsafe void ckh(std.ra* h) {
        cnz((std.ru*)h);
    }

    internal static unsafe void cki(std.rb* h) {
        cny((std.rs*)h);
    }

    internal static unsafe void ckj(std.rc* h) {
        cnx((std.rq*)h);
    }

    internal static unsafe void ckk(std.rd* h) {
        cnw((std.ro*)h);
    }

    internal static unsafe void ckl(std.re* h) {
        cnv((std.rm*)h);
    }

    /// <summary>
    /// The seven functions from here forward native editor callbacks to the managed Editor class.
    /// The editor index and every pointer, including the bool outputs, are passed through
    /// unchanged.
    /// </summary>
    internal static unsafe void ckp(int index, std.qo* image, std.bm* title, Snack.NativeEditorOutput* output) {
        Garsatra.Native.Editor.HandleEditorWindowClosed(index, image, title, output);
    }

    internal static unsafe void ckq(int index, std.qo* image, std.bm* title, bool* close_editor) {
        Garsatra.Native.Editor.HandleEditorPrintImage(index, image, title, close_editor);
    }

    internal static unsafe void ckr(int index, std.bm* path, bool* close_editor) {
        Garsatra.Native.Editor.HandleOpenInExternalEditor(index, path, close_editor);
    }

    internal static unsafe void cks(int index, std.qo* image, std.bm* title, bool* close_editor) {
        Garsatra.Native.Editor.HandleEditorSaveImage(index, image, title, close_editor);
    }

    internal static unsafe void ckt(int index, std.qo* image, std.bm* title, Snack.NativeUploadDesc* desc, bool* close_editor) {
        Garsatra.Native.Editor.HandleEditorUploadImage(index, image, title, desc, close_editor);
    }

    internal static void cku(int index) {
        Garsatra.Native.Editor.HandleEditorShowSettingsWindow(index);
    }

    internal static unsafe void ckv(int index, bool* is_succeeded) {
        Garsatra.Native.Editor.HandleOnAddScreenshot(index, is_succeeded);
    }

    internal static unsafe void ckw(std.qo* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void ckx(std.ri* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Appends _Val to a three-word container. Offset 4 is the current end and offset 8 is the
    /// capacity end, and the value used is whichever of the two applies.
    /// </summary>
    internal static unsafe void cky(std.rj* h, std.rf* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        // Unequal words mean there is spare room, so cla builds the element in place at the end.
        if ((int)s != *(int*)((nint)h + 8)) {
            cla(h, _Val);
        } else {
            // The end has reached capacity. csv receives the end position as the insertion point
            // and handles growth.
            csv(h, s, _Val);
        }
    }

    /// <summary>
    /// Same steps as cky, kept as a separate entry point with the value passed as s.
    /// </summary>
    internal static unsafe void ckz(std.rj* h, std.rf* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cla(h, s);
        } else {
            csv(h, t, s);
        }
    }

    /// <summary>
    /// cuy builds the element at the current end, and then the end moves forward by 48 bytes.
    /// Starting from an end of 0x1000, one append leaves it at 0x1030, so each element is 48 bytes.
    /// </summary>
    internal static unsafe void cla(std.rj* h, std.rf* s) {
        cuy(*(int*)((nint)h + 4), s);
        *(int*)((nint)h + 4) += 48;
    }

    internal static unsafe void clb(std.rj* h) {
        cns(h);
    }

    /// <summary>
    /// Zeroes the start, end and capacity words. Because end then equals capacity, the first append
    /// takes the csv path.
    /// </summary>
    internal static unsafe std.rj* clc(std.rj* h) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        *(int*)((nint)h + 8) = 0;
        return h;
    }

    /// <summary>
    /// Treats the first word as a node address and returns the address 8 bytes past it. A node at
    /// 0x2000 yields 0x2008, the value stored after two leading words.
    /// </summary>
    internal static unsafe std.rk* cle(std.qr* h) {
        return (std.rk*)(*(int*)h + 8);
    }

    /// <summary>
    /// Inequality test built by negating the equality of the first words. It returns true only when
    /// the two stored pointers differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool clf(std.rl* h, std.rl* _Right) {
        return (byte)((byte)(*(int*)h == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool clg(std.rl* h, std.rl* _Right) {
        return (byte)(*(int*)h == *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe void clh(std.rm* h) {
        cnv(h);
    }

    /// <summary>
    /// The Snack wrapper holds a pointer to its handler container in its first word. The handler is
    /// appended to that container using the same end-versus-capacity choice as cnk.
    /// </summary>
    internal static unsafe void cli(Snack.rn* h, std.re* handler) {
        std.sx* s = (std.sx*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        // There is spare room in the container, so cnm stores the handler in place.
        if ((int)t != *(int*)((nint)s + 8)) {
            cnm(s, handler);
        } else {
            // The container is full, so cue receives the end position and grows the storage.
            cue(s, t, handler);
        }
    }

    internal static unsafe void clj(std.ro* h) {
        cnw(h);
    }

    internal static unsafe void clk(Snack.rp* h, std.rd* handler) {
        std.sw* s = (std.sw*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        if ((int)t != *(int*)((nint)s + 8)) {
            cnj(s, handler);
        } else {
            cua(s, t, handler);
        }
    }

    internal static unsafe void cll(std.rq* h) {
        cnx(h);
    }

    internal static unsafe void clm(Snack.rr* h, std.rc* handler) {
        std.sv* s = (std.sv*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        if ((int)t != *(int*)((nint)s + 8)) {
            cng(s, handler);
        } else {
            ctw(s, t, handler);
        }
    }

    internal static unsafe void cln(std.rs* h) {
        cny(h);
    }

    internal static unsafe void clo(Snack.rt* h, std.rb* handler) {
        std.su* s = (std.su*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        if ((int)t != *(int*)((nint)s + 8)) {
            cnd(s, handler);
        } else {
            cts(s, t, handler);
        }
    }

    internal static unsafe void clp(std.ru* h) {
        cnz(h);
    }

    internal static unsafe void clq(Snack.rv* h, std.ra* handler) {
        std.st* s = (std.st*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        if ((int)t != *(int*)((nint)s + 8)) {
            cna(s, handler);
        } else {
            cto(s, t, handler);
        }
    }

    internal static unsafe void clr(std.rw* h) {
        coa(h);
    }

    internal static unsafe void cls(Snack.rx* h, std.qz* handler) {
        std.ss* s = (std.ss*)*(int*)h;

        uint t = (uint)(*(int*)((nint)s + 4));

        if ((int)t != *(int*)((nint)s + 8)) {
            cmx(s, handler);
        } else {
            ctk(s, t, handler);
        }
    }

    /// <summary>
    /// Releases by passing offset 4 to bmx when it is nonzero. esi clears the source's words, so a
    /// moved-from object makes no call here.
    /// </summary>
    internal static unsafe void clu(std.ry* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Moves both words from _Right into h, then zeroes _Right, so later release routines skip
    /// _Right. The words previously in h are overwritten directly and are not passed to bmx.
    /// </summary>
    internal static unsafe std.ry* esi(std.ry* h, std.ry* _Right) {
        *(int*)h = *(int*)_Right;
        *(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return h;
    }

    internal static unsafe void clw(std.rz* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void clx(std.sa* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cly(std.sb* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void clz(std.sc* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cma(std.sd* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmb(std.se* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmc(std.sf* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmd(std.sg* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cme(std.sh* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmf(std.si* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmg(std.sj* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmh(std.sk* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmi(std.sl* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Empty-state constructor paired with cmi. With offset 4 at zero, cmi passes nothing to bmx.
    /// </summary>
    internal static unsafe std.sl* cmj(std.sl* h) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        return h;
    }

    internal static unsafe void cmk(std.sm* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cml(std.sn* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cmm(std.so* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Copies the word at offset 4 of h, not offset 0, into the caller-supplied result and returns
    /// that result.
    /// </summary>
    internal static unsafe std.qr* cmp(std.sp* h, std.qr* s) {
        *(int*)s = *(int*)((nint)h + 4);
        return s;
    }

    /// <summary>
    /// Returns the start of the string's characters. If the capacity word at offset 20 is 8 or
    /// more, the characters live at the pointer stored in the first word. Otherwise they sit inside
    /// the object itself, starting at h.
    /// </summary>
    internal static unsafe char* cmr(std.bm* h) {
        char* s = (char*)h;

        int t;
        // The capacity is compared as unsigned. A capacity of 7 selects the object's own storage,
        // and 15 selects the stored pointer.
        if (8U > (uint)(*(int*)((nint)h + 20))) {
            t = 0;
        } else {
            t = 1;
        }

        if ((byte)t != 0) {
            s = (char*)*(int*)h;
        }

        return s;
    }

    internal static unsafe std.sq* cms(std.sq* h) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        return h;
    }

    internal static unsafe std.sr* cmt(std.sr* h) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        return h;
    }

    /// <summary>
    /// The append functions from here all follow one pattern for the ss, st, su, sv, sw and sx
    /// containers. When offset 4 is not equal to offset 8, the in-place builder runs (cmx, cna,
    /// cnd, cng, cnj, cnm). Otherwise the growth routine runs with the end position (ctk, cto, cts,
    /// ctw, cua, cue).
    /// </summary>
    internal static unsafe void cmv(std.ss* h, std.qz* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cmx(h, _Val);
        } else {
            ctk(h, s, _Val);
        }
    }

    internal static unsafe void cmw(std.ss* h, std.qz* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cmx(h, s);
        } else {
            ctk(h, t, s);
        }
    }

    internal static unsafe void cmy(std.st* h, std.ra* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cna(h, _Val);
        } else {
            cto(h, s, _Val);
        }
    }

    internal static unsafe void cmz(std.st* h, std.ra* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cna(h, s);
        } else {
            cto(h, t, s);
        }
    }

    internal static unsafe void cnb(std.su* h, std.rb* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cnd(h, _Val);
        } else {
            cts(h, s, _Val);
        }
    }

    internal static unsafe void cnc(std.su* h, std.rb* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cnd(h, s);
        } else {
            cts(h, t, s);
        }
    }

    internal static unsafe void cne(std.sv* h, std.rc* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cng(h, _Val);
        } else {
            ctw(h, s, _Val);
        }
    }

    internal static unsafe void cnf(std.sv* h, std.rc* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cng(h, s);
        } else {
            ctw(h, t, s);
        }
    }

    internal static unsafe void cnh(std.sw* h, std.rd* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cnj(h, _Val);
        } else {
            cua(h, s, _Val);
        }
    }

    internal static unsafe void cni(std.sw* h, std.rd* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cnj(h, s);
        } else {
            cua(h, t, s);
        }
    }

    internal static unsafe void cnk(std.sx* h, std.re* _Val) {
        uint s = (uint)(*(int*)((nint)h + 4));

        if ((int)s != *(int*)((nint)h + 8)) {
            cnm(h, _Val);
        } else {
            cue(h, s, _Val);
        }
    }

    internal static unsafe void cnl(std.sx* h, std.re* s) {
        uint t = (uint)(*(int*)((nint)h + 4));

        if ((int)t != *(int*)((nint)h + 8)) {
            cnm(h, s);
        } else {
            cue(h, t, s);
        }
    }

    /// <summary>
    /// Identity function that returns its argument unchanged.
    /// </summary>
    internal static unsafe std.rk* cnn(std.rk* _Val) {
        return _Val;
    }

    internal static unsafe void cno(std.sz* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cnp(std.ta* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// The converters in this file return the same address retyped and perform no other conversion.
    /// </summary>
    internal static unsafe std.tb* cnq(std.rj* h) {
        return (std.tb*)h;
    }

    internal static unsafe void cnr(std.rj* h, std.rf* _First, std.rf* _Last) {
    }

    internal static unsafe std.rk* cnt(std.qr* h) {
        return (std.rk*)(*(int*)h + 8);
    }

    /// <summary>
    /// Swaps two two-word objects field by field. The first word is the editor pointer and the
    /// second is the reference-count block, so ownership moves between them and neither count
    /// changes.
    /// </summary>
    internal static unsafe void cob(std.ry* h, std.ry* _Other) {
        Snack.IEditor* s = (Snack.IEditor*)*(int*)h;
        *(int*)h = *(int*)_Other;
        *(int*)_Other = (int)s;
        // The second words are swapped on their own, so an object always keeps a matching pointer
        // and count block after the swap.
        std._Ref_count_base* t = (std._Ref_count_base*)*(int*)((nint)h + 4);
        *(int*)((nint)h + 4) = *(int*)((nint)_Other + 4);
        *(int*)((nint)_Other + 4) = (int)t;
    }

    internal static unsafe void coc(std.sq* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cod(std.tc* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coe(std.td* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cof(std.te* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cog(std.tf* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coh(std.tg* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coi(std.th* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coj(std.ti* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cok(std.tj* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void col(std.tk* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void com(std.tl* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void con(std.tm* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coo(std.tn* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cop(std.sr* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void coq(std.to* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cor(std.tp* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    internal static unsafe void cos(std.tq* h) {
        uint s = (uint)(*(int*)((nint)h + 4));
        if (s != 0U) {
            bmx(s);
        }
    }

    /// <summary>
    /// Forwards to cqp, and cox below forwards to cqs in the same way. Neither does any work of its
    /// own.
    /// </summary>
    internal static unsafe void cot(std.tr* h) {
        cqp(h);
    }

    /// <summary>
    /// Copies the first word of h into the result slot s, as cqt also does.
    /// </summary>
    internal static unsafe std.qr* cov(std.tt* h, std.qr* s) {
        *(int*)s = *(int*)h;
        return s;
    }

    internal static unsafe void cox(std.tt* h) {
        cqs(h);
    }

    internal static unsafe std.ts* coy(std.ts* h) {
        return h;
    }

    /// <summary>
    /// Same lookup as cmr for std.bv: a capacity of 8 or more at offset 20 means the heap pointer
    /// in the first word, and anything lower means the object's own storage.
    /// </summary>
    internal static unsafe char* err(std.bv* h) {
        char* s = (char*)h;

        int t;
        if (8U > (uint)(*(int*)((nint)h + 20))) {
            t = 0;
        } else {
            t = 1;
        }

        if ((byte)t != 0) {
            s = (char*)*(int*)h;
        }

        return s;
    }

    internal static unsafe std.tu* coz(std.ss* h) {
        return (std.tu*)h;
    }

    internal static unsafe void cpa(std.ss* h, std.qz* _First, std.qz* _Last) {
    }

    internal static unsafe std.tv* cpb(std.st* h) {
        return (std.tv*)h;
    }

    internal static unsafe void cpc(std.st* h, std.ra* _First, std.ra* _Last) {
    }

    internal static unsafe std.tw* cpd(std.su* h) {
        return (std.tw*)h;
    }

    internal static unsafe void cpe(std.su* h, std.rb* _First, std.rb* _Last) {
    }

    internal static unsafe std.tx* cpf(std.sv* h) {
        return (std.tx*)h;
    }

    internal static unsafe void cpg(std.sv* h, std.rc* _First, std.rc* _Last) {
    }

    internal static unsafe std.ty* cph(std.sw* h) {
        return (std.ty*)h;
    }

    internal static unsafe void cpi(std.sw* h, std.rd* _First, std.rd* _Last) {
    }

    internal static unsafe std.tz* cpj(std.sx* h) {
        return (std.tz*)h;
    }

    internal static unsafe void cpk(std.sx* h, std.re* _First, std.re* _Last) {
    }

    internal static unsafe std.tb* cpl(std.ua* h) {
        return (std.tb*)h;
    }

    /// <summary>
    /// Stores _Pnode as the iterator's only word. _Plist is not stored, so comparing iterators with
    /// clf or clg looks at node addresses only.
    /// </summary>
    internal static unsafe std.qr* cpo(std.qr* h, std.ub* _Pnode, std.uc* _Plist) {
        *(int*)h = (int)_Pnode;
        return h;
    }

    internal static unsafe std.rk* cpp(std.rl* h) {
        return (std.rk*)(*(int*)h + 8);
    }

    /// <summary>
    /// The setters and getters from here use the word at offset 36 of a callable holder as the
    /// pointer to its current target. The same offset is used for rm, ro, rq, rs, ru and rw.
    /// </summary>
    internal static unsafe void cpq(std.rm* h, std.ud* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.ud* cpr(std.rm* h) {
        return (std.ud*)*(int*)((nint)h + 36);
    }

    /// <summary>
    /// True when the target pointer equals h itself, meaning the target is placed at the holder's
    /// own start and not elsewhere.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cps(std.rm* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    /// <summary>
    /// True when no target is set, meaning offset 36 holds zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cpt(std.rm* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void cpu(std.ro* h, std.ue* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.ue* cpv(std.ro* h) {
        return (std.ue*)*(int*)((nint)h + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cpw(std.ro* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cpx(std.ro* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void cpy(std.rq* h, std.uf* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.uf* cpz(std.rq* h) {
        return (std.uf*)*(int*)((nint)h + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqa(std.rq* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqb(std.rq* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void cqc(std.rs* h, std.ug* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.ug* cqd(std.rs* h) {
        return (std.ug*)*(int*)((nint)h + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqe(std.rs* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqf(std.rs* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void cqg(std.ru* h, std.uh* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.uh* cqh(std.ru* h) {
        return (std.uh*)*(int*)((nint)h + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqi(std.ru* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqj(std.ru* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void cqk(std.rw* h, std.ui* _Ptr) {
        *(int*)((nint)h + 36) = (int)_Ptr;
    }

    internal static unsafe std.ui* cql(std.rw* h) {
        return (std.ui*)*(int*)((nint)h + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqm(std.rw* h) {
        return (byte)(*(int*)((nint)h + 36) == (nint)h ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cqn(std.rw* h) {
        return (byte)(*(int*)((nint)h + 36) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Same field-by-field swap as cob, applied to std.sq objects.
    /// </summary>
    internal static unsafe void cqo(std.sq* h, std.sq* _Right) {
        Snack.IEditor* s = (Snack.IEditor*)*(int*)h;
        *(int*)h = *(int*)_Right;
        *(int*)_Right = (int)s;
        std._Ref_count_base* t = (std._Ref_count_base*)*(int*)((nint)h + 4);
        *(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)t;
    }

    /// <summary>
    /// Returns the object's start address as a float pointer, without reading any data.
    /// </summary>
    internal static unsafe float* cqr(std.sp* h) {
        return (float*)h;
    }

    internal static unsafe std.qs* cqt(std.tt* h, std.qs* s) {
        *(int*)s = *(int*)h;
        return s;
    }

    /// <summary>
    /// Zeroes both words first, so crj starts from an empty object, and then calls crj on h. h is
    /// returned after crj has finished.
    /// </summary>
    internal static unsafe std.tt* cqu(std.tt* h, std.ts* _Al) {
        *(int*)h = 0;
        *(int*)((nint)h + 4) = 0;
        crj(h);
        return h;
    }

    /// <summary>
    /// Same construction as cpo: only the node pointer is kept and _Plist is ignored.
    /// </summary>
    internal static unsafe std.qs* cqw(std.qs* h, std.ub* _Pnode, std.uc* _Plist) {
        *(int*)h = (int)_Pnode;
        return h;
    }

    /// <summary>
    /// Retypes the object with no change in address. The other casts at the end of the file work
    /// the same way.
    /// </summary>
    internal static unsafe std.tu* cqx(std.uk* h) {
        return (std.tu*)h;
    }

    internal static unsafe std.tv* cqy(std.ul* h) {
        return (std.tv*)h;
    }

    internal static unsafe std.tw* cqz(std.um* h) {
        return (std.tw*)h;
    }
}
