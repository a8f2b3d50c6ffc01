namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// <para><c> com.google.android.gms.common.api.Result </c></para>
	/// <para><para>Representation of the result of a Google API method call. It contains 2 pieces of information: a Status and an optional payload. The Status represents the overall success or failure of the method and follows the fairly standard status semantics whereas the payload is the result of the method. </para></para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/common/api/Result
	/// </java-name>
	public interface Result
	{

		/// <java-name>
		/// getStatus
		/// </java-name>
		global::Com.Google.Android.Gms.Common.Api.Status getStatus();
	}
	/// <summary>
	/// <para><c> com.google.android.gms.common.api.ResultCallback </c></para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/common/api/ResultCallback
	/// </java-name>
	public interface ResultCallback<R>
		where R : global::Com.Google.Android.Gms.Common.Api.Result
	{

		/// <java-name>
		/// onResult
		/// </java-name>
		void onResult(R result);
	}
}
