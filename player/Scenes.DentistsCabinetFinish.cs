using System.Linq;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The cured patient (DantistCabinetFinish_Contr keeps only the chosen one) beside Roza,
		/// who praises the doctor; then the round starts again at CharSelection.
		/// </summary>
		static void DentistsCabinetFinish()
		{
			Cabinet();
			var animRoza = Roza();
			var characters = Patients(Obj("Patients").transform, 2, -1, 0).Select((p, i) => Add<TypedCharacter>(p, new { Name = (CharNames)i })).ToList();
			Add<DantistCabinetFinish_Contr>(Obj("DentistsCabinetFinish"), new { animRoza, _availableCharacters = characters });
			PauseUi();
			LoadingUi();
		}
	}
}
