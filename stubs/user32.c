/*
 * Stand-in for user32.dll's PostMessage and SendMessage under Mono, which has no user32.
 * Built as bin/libuser32.so beside D_Meter.exe, where Mono looks for "user32.dll".
 * Both hand the message to Mono's own Windows Forms, which owns the windows and their queues:
 * System.Windows.Forms.XplatUI.PostMessage queues it and returns at once, XplatUI.SendMessage
 * returns after the window has handled it. They are reached through Mono's embedding API;
 * the running mono provides those symbols, so no libmono is linked.
 * PostMessage returns nonzero on success; SendMessage returns the window's result, as on Windows.
 */
#include <stdint.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

static MonoMethod *xplatui_method(const char *name)
{
    MonoAssemblyName *aname = mono_assembly_name_new("System.Windows.Forms");
    MonoAssembly *assembly = mono_assembly_loaded(aname);
    mono_assembly_name_free(aname);
    if (assembly == NULL)
        return NULL;
    MonoClass *xplatui = mono_class_from_name(mono_assembly_get_image(assembly),
                                              "System.Windows.Forms", "XplatUI");
    if (xplatui == NULL)
        return NULL;
    return mono_class_get_method_from_name(xplatui, name, 4);
}

/* Calls XplatUI.<method>(hWnd, (Msg)msg, (IntPtr)wParam, (IntPtr)lParam); NULL on failure. */
static MonoObject *invoke(MonoMethod *method, void *hWnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
    intptr_t window = (intptr_t)hWnd, wp = wParam, lp = lParam;
    int32_t message = (int32_t)msg;
    void *args[4] = { &window, &message, &wp, &lp };
    MonoObject *exception = NULL;
    if (method == NULL)
        return NULL;
    MonoObject *result = mono_runtime_invoke(method, NULL, args, &exception);
    return exception == NULL ? result : NULL;
}

int PostMessage(void *hWnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
    static MonoMethod *post;
    if (post == NULL)
        post = xplatui_method("PostMessage");
    MonoObject *result = invoke(post, hWnd, msg, wParam, lParam);
    return result != NULL && *(MonoBoolean *)mono_object_unbox(result);
}

int SendMessage(void *hWnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
    static MonoMethod *send;
    if (send == NULL)
        send = xplatui_method("SendMessage");
    MonoObject *result = invoke(send, hWnd, msg, wParam, lParam);
    /* The window procedure's result, as on Windows. */
    return result == NULL ? 0 : (int)*(intptr_t *)mono_object_unbox(result);
}
