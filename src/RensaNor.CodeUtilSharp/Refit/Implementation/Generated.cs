/*
 * Implements the relay HTTP API interface as a client class whose methods all follow one pattern:
 * pack the arguments into an object array, ask the request builder for a delegate identified by
 * the method name and a static array of its parameter types, call that delegate with the shared
 * HttpClient, and await the task it returns after casting it to the method's return type. The
 * HttpClient and request builder arrive once through the constructor and are shared by every call,
 * and no other state is kept between calls, so the methods can be called in any order and
 * concurrently as far as this class is concerned. Each interface method appears twice, once as a
 * public method and once as an explicit interface implementation, with identical bodies. The outer
 * static class carries a module initializer whose DynamicDependency keeps these members, and the
 * nested client, from being trimmed.
 */
namespace Refit.Implementation
{
    using global::System;
    using global::System.Net.Http;
    using global::System.Threading.Tasks;
    using global::Refit;

    /// <summary>
    /// These attributes keep the class out of coverage reports, make the debugger step over it,
    /// hide it from editor completion lists, and carry the local Preserve marker used to keep
    /// members from being removed by trimming.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RensaNor.CodeUtilSharpRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class GeneratedRensaNor_CodeUtilSharp
    {
        /// <summary>
        /// The module initializer runs when the assembly loads. Its empty body exists only so
        /// DynamicDependency can root every member of this class, and the nested client with it, for
        /// a trimmed build.
        /// </summary>
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(GeneratedRensaNor_CodeUtilSharp))]

        public static void Initialize() { }

        /// <summary>
        /// Being private, this class cannot be named outside its containing class, so any code
        /// outside it can only create an instance by reflection with an HttpClient and an
        /// IRequestBuilder; changing the constructor's parameter list would break such creation.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RensaNor.CodeUtilSharpRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RensaNorCodeUtilSharpProviderRelayIRtaRelayApi : global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi
        {
            /// <summary>
            /// The same HttpClient instance is passed to every request delegate, so its
            /// configuration applies to all calls; nothing in this class disposes it, so its
            /// lifetime stays with whoever supplied it.
            /// </summary>
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Asked for a fresh delegate on every call; this class keeps no cache of the returned
            /// delegates, so any reuse depends on the builder itself.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Neither argument is checked for null here: a null builder only fails, with a
            /// NullReferenceException, on the first method call, and a null client is handed on to
            /// the delegate unchecked.
            /// </summary>
            public RensaNorCodeUtilSharpProviderRelayIRtaRelayApi(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Static and read-only, so the array is built once and shared by all calls. It must
            /// list the interface method's parameter types in declaration order, because the
            /// builder uses the method name together with these types to pick the method whose
            /// attributes describe the request; a mismatch would leave it unable to resolve the
            /// method.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Its result wraps the whole HTTP response rather than a decoded body, so the caller
            /// reads the status and content from the returned object.
            /// </summary>
            public async Task<global::Refit.IApiResponse> StopAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                // The argument order must match the type array; the CancellationToken is boxed
                // into the array like any other argument, and the builder takes it from there.
                var ______arguments = new object[] { cancellationToken };
                // The string must match the interface method's name exactly; renaming the
                // interface method without changing this literal breaks the lookup.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StopAsync", ______typeParameters );
                try
                {
                    // The delegate returns object, and the cast assumes it is a task of exactly
                    // this result type; any other type would raise InvalidCastException here.
                    // ConfigureAwait(false) lets the continuation run without the caller's
                    // synchronization context, so a caller blocking on this task from a UI thread
                    // does not deadlock on it.
                    return await ((Task<global::Refit.IApiResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    // Any exception from building, sending or decoding the request, including
                    // cancellation through the token, reaches the caller as the same exception
                    // object.
                    throw ex;
                }
            }
            /// <summary>
            /// Stream comes before CancellationToken here, matching the parameter order of
            /// ValidateAndSaveManifestAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// The method neither reads, rewinds nor disposes body; it only places the reference in
            /// the argument array, so the stream's position and lifetime stay with the caller and
            /// the builder.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.ParsedManifestResponse>> ValidateAndSaveManifestAsync(global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ValidateAndSaveManifestAsync", ______typeParameters0 );
                try
                {
                    // Unlike StopAsync, the wrapper here also carries the response content decoded
                    // as ParsedManifestResponse.
                    return await ((Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.ParsedManifestResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Returns the raw response stream instead of a decoded object; nothing here disposes
            /// it, so the caller owns the returned stream and must dispose it.
            /// </summary>
            public async Task<global::System.IO.Stream> ProgressInternalAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ProgressInternalAsync", ______typeParameters1 );
                try
                {
                    return await ((Task<global::System.IO.Stream>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Returns a plain Task: awaiting it only reports completion or an exception, and no
            /// response data reaches the caller.
            /// </summary>
            public async Task WriteFirmwareFileAsync(global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WriteFirmwareFileAsync", ______typeParameters2 );
                try
                {
                    // Casting to the non-generic Task accepts any task the delegate returns, and
                    // any result it carries is discarded.
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Takes only the token, so the type array holds a single entry; the request is fully
            /// described by the interface declaration the builder reads.
            /// </summary>
            public async Task BeginUpdateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BeginUpdateAsync", ______typeParameters3 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Returns the decoded ErrorResponse alone, without the response wrapper GetStateAsync
            /// uses, so the caller gets no status code from this method.
            /// </summary>
            public async Task<global::RensaNor.CodeUtilSharp.Provider.Relay.ErrorResponse> GetLastErrorAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLastErrorAsync", ______typeParameters4 );
                try
                {
                    return await ((Task<global::RensaNor.CodeUtilSharp.Provider.Relay.ErrorResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// The response wrapper lets the caller check the status before relying on the decoded
            /// StateResponse in it.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.StateResponse>> GetStateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetStateAsync", ______typeParameters5 );
                try
                {
                    return await ((Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.StateResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// This class keeps no record of whether BeginUpdateAsync was called, so calling this
            /// method first is not prevented here.
            /// </summary>
            public async Task AbortUpdateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("AbortUpdateAsync", ______typeParameters6 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Calls are independent; nothing here tracks that identify mode was started, so
            /// StopIdentifyAsync can be called without a preceding StartIdentifyAsync.
            /// </summary>
            public async Task StartIdentifyAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StartIdentifyAsync", ______typeParameters7 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Same shape as StartIdentifyAsync; only the method name passed to the builder
            /// differs, and that name alone selects a different request.
            /// </summary>
            public async Task StopIdentifyAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StopIdentifyAsync", ______typeParameters8 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            /// <summary>
            /// Three entries for three parameters; CustomizationType is listed first because it is
            /// the first parameter of SetUiConfigAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::RensaNor.CodeUtilSharp.Devices.Features.WebContentStyles), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// How customizationType and body reach the request, such as path, query or serialized
            /// content, is decided by the builder from the interface declaration, not by anything
            /// in this method.
            /// </summary>
            public async Task SetUiConfigAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::RensaNor.CodeUtilSharp.Devices.Features.WebContentStyles body, global::System.Threading.CancellationToken cancellationToken)
            {
                // Order follows the parameters: customizationType, body, then the token, matching
                // ______typeParameters9 element by element.
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetUiConfigAsync", ______typeParameters9 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            /// <summary>
            /// Equal in content to ______typeParameters11 but kept as a separate array; each method
            /// uses only its own array, so the shared contents have no effect.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// The body stream is passed through untouched, as in ValidateAndSaveManifestAsync, so
            /// the caller keeps ownership of it.
            /// </summary>
            public async Task SetFaviconAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetFaviconAsync", ______typeParameters10 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Differs from SetFaviconAsync only in the method name passed to the builder, which
            /// selects a different request.
            /// </summary>
            public async Task SetLogoAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetLogoAsync", ______typeParameters11 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            /// <summary>
            /// From here on each interface method is implemented again explicitly, each with its
            /// own type array.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters12 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Calls made through the IRtaRelayApi interface dispatch to this explicit
            /// implementation, while calls made on the class type reach the public StopAsync above;
            /// both pass the same name and equal type lists, so a change to one must be made to the
            /// other to keep them alike.
            /// </summary>
            async Task<global::Refit.IApiResponse> global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.StopAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                // Same lookup as the public StopAsync, so both resolve to the same interface
                // method and build the same request.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StopAsync", ______typeParameters12 );
                try
                {
                    return await ((Task<global::Refit.IApiResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters13 = new global::System.Type[] { typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Interface callers reach this copy of ValidateAndSaveManifestAsync; it places the
            /// stream in the argument array just as the public one does.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.ParsedManifestResponse>> global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.ValidateAndSaveManifestAsync(global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ValidateAndSaveManifestAsync", ______typeParameters13 );
                try
                {
                    // The cast target must stay in step with the interface's return type, or the
                    // assignment of the awaited result would no longer compile.
                    return await ((Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.ParsedManifestResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters14 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Interface callers receive the response stream from here and own it afterwards, as
            /// with the public method.
            /// </summary>
            async Task<global::System.IO.Stream> global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.ProgressInternalAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ProgressInternalAsync", ______typeParameters14 );
                try
                {
                    // As in the public copy, the returned stream is neither read nor disposed
                    // before being handed back.
                    return await ((Task<global::System.IO.Stream>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters15 = new global::System.Type[] { typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit WriteFirmwareFileAsync; only completion or an exception is reported to the
            /// caller.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.WriteFirmwareFileAsync(global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WriteFirmwareFileAsync", ______typeParameters15 );
                try
                {
                    // The non-generic cast accepts any task the delegate returns and ignores its
                    // result.
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters16 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit BeginUpdateAsync; like the public copy it keeps no state, so later calls
            /// such as AbortUpdateAsync are not checked against it.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.BeginUpdateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BeginUpdateAsync", ______typeParameters16 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters17 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit GetLastErrorAsync, returning only the decoded ErrorResponse.
            /// </summary>
            async Task<global::RensaNor.CodeUtilSharp.Provider.Relay.ErrorResponse> global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.GetLastErrorAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLastErrorAsync", ______typeParameters17 );
                try
                {
                    // An InvalidCastException arises here if the builder's delegate returns a task
                    // of any other result type.
                    return await ((Task<global::RensaNor.CodeUtilSharp.Provider.Relay.ErrorResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters18 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit GetStateAsync; the wrapper lets interface callers check the status before
            /// reading StateResponse.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.StateResponse>> global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.GetStateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetStateAsync", ______typeParameters18 );
                try
                {
                    return await ((Task<global::Refit.IApiResponse<global::RensaNor.CodeUtilSharp.Provider.Relay.StateResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters19 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit AbortUpdateAsync; it is not checked against any earlier BeginUpdateAsync.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.AbortUpdateAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("AbortUpdateAsync", ______typeParameters19 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters20 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit StartIdentifyAsync; the pairing with StopIdentifyAsync is not tracked here
            /// either.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.StartIdentifyAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StartIdentifyAsync", ______typeParameters20 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters21 = new global::System.Type[] { typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit StopIdentifyAsync; it can be called at any time, since no state is kept
            /// between calls.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.StopIdentifyAsync(global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StopIdentifyAsync", ______typeParameters21 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters22 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::RensaNor.CodeUtilSharp.Devices.Features.WebContentStyles), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit SetUiConfigAsync; the three parameters keep the same order as in the type
            /// array above.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.SetUiConfigAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::RensaNor.CodeUtilSharp.Devices.Features.WebContentStyles body, global::System.Threading.CancellationToken cancellationToken)
            {
                // If this order ever differed from ______typeParameters22, each value would reach
                // the builder in the wrong position.
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetUiConfigAsync", ______typeParameters22 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters23 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit SetFaviconAsync; the body stream is passed through without being read or
            /// disposed.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.SetFaviconAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetFaviconAsync", ______typeParameters23 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            static readonly global::System.Type[] ______typeParameters24 = new global::System.Type[] { typeof(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType), typeof(global::System.IO.Stream), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit SetLogoAsync, built from the same name and type list as the public one.
            /// </summary>
            async Task global::RensaNor.CodeUtilSharp.Provider.Relay.IRtaRelayApi.SetLogoAsync(global::RensaNor.CodeUtilSharp.Provider.Relay.CustomizationType customizationType, global::System.IO.Stream body, global::System.Threading.CancellationToken cancellationToken)
            {
                // The same three-element layout as SetFaviconAsync; only the method name below
                // differs.
                var ______arguments = new object[] { customizationType, body, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SetLogoAsync", ______typeParameters24 );
                try
                {
                    await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
                }
                catch(Exception ex)
                {
                    // As in every method of this class, the exception object caught here is the
                    // one the caller receives.
                    throw ex;
                }
            }
        }
    }
}
