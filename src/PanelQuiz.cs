/*
 * Runs the school quiz. Five fixed questions with four answers each are built from static tables,
 * and every answer carries one point value per school. Choosing an answer stores it in the current
 * question's slot and advances behind a fade animation; once every slot is filled, State switches
 * to Outro. The State setter toggles the intro, quiz and outro objects. Entering Outro sums the
 * points, creates the player in the winning school, opens the starting character, wand and spell,
 * spawns a hidden character model, and records completion in PlayerPrefs; the model appears when
 * Shop raises OnQuizCharAppeared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One answer option: its position in the question, its display text, and the points it gives each
/// school in order.
/// </summary>
public class DataAnswer
{
	public int index;
	public string text;
	public int[] schoolPoints;

	public DataAnswer(int index, string text, int[] schoolPoints)
	{
		this.index = index;
		this.text = text;
		this.schoolPoints = schoolPoints;
	}

	public static DataAnswer Create(int index, string text, int[] schoolPoints)
	{
		return new DataAnswer(index, text, schoolPoints);
	}
}

/// <summary>
/// A question's text plus its answers, in button order.
/// </summary>
public class DataQuestion
{
	public string text = null;
	public List<DataAnswer> arrayAnswers = new List<DataAnswer>();

	public DataQuestion(string text)
	{
		this.text = text;
	}

	public static DataQuestion Create(string text)
	{
		return new DataQuestion(text);
	}
}

public class PanelQuiz : SceneBase
{
	public enum EState { Intro, Quiz, Outro }

	[SerializeField]
	private GameObject GO_Intro = null;

	[SerializeField]
	private GameObject GO_Quiz = null;

	[SerializeField]
	private GameObject GO_Outro = null;

	[SerializeField]
	private GameObject GO_CharSpawnPoint = null;

	[SerializeField]
	private GameObject GO_CharParticlesSpawnPoint = null;

	[SerializeField]
	private Animator Animator_QuizContent = null;

	[SerializeField]
	private Image Image_CharSchool = null;

	[SerializeField]
	private Text Text_Question = null;

	[SerializeField]
	private Text Text_SchoolText = null;

	[SerializeField]
	private Button[] answerButtons;

	private EState _state = EState.Intro;

	private const int QUESTIONS_COUNT = 5;
	private const int ANSWERS_COUNT = 4;

	private static readonly string[] ArrayQuestionTexts = new string[QUESTIONS_COUNT]
	{
		"Your friend is attacked, what would you do?",
		"What is the most important to you?",
		"Your favorite color?",
		"You found answers for final exam, you would..?",
		"Will you help someone in need?"
	};

	private static readonly string[,] ArrayAnswerTexts = new string[QUESTIONS_COUNT, ANSWERS_COUNT]
	{
		{ "Rush in the fight", "Plan what to do", "Call for help", "Not my problem" },
		{ "Achieving my goals", "To be in peace", "Find meaning of life", "Gain mighty powers" },
		{ "Red", "Black", "White", "Green" },
		{ "Share with friends", "Share with everyone", "Report to professor", "Keep it for myself" },
		{ "What's there for me?", "It depends...", "Weak can't survive", "I will, if I can" },
	};

	/// <summary>
	/// Each inner array has four entries, one per school index 0–3, which become SCHOOL_1 to
	/// SCHOOL_4 once 1 is added.
	/// </summary>
	private static readonly int[,][] ArrayAnswerSchoolPoints = new int[QUESTIONS_COUNT, ANSWERS_COUNT][]
	{
		{ new int[] { 3, 0, 1, 0 }, new int[] { 0, 0, 3, 1 }, new int[] { 0, 3, 1, 1 }, new int[] { 0, 0, 0, 3 } },
		{ new int[] { 2, 1, 3, 3 }, new int[] { 0, 3, 0, 0 }, new int[] { 1, 3, 1, 1  }, new int[] { 3, 0, 1, 3 } },
		{ new int[] { 3, 0, 0, 0 }, new int[] { 0, 0, 1, 3 }, new int[] { 1, 3, 1, 0  }, new int[] { 1, 2, 3, 0 } },
		{ new int[] { 3, 2, 0, 0 }, new int[] { 2, 3, 0, 0 }, new int[] { 0, 1, 3, 0  }, new int[] { 0, 0, 1, 3 } },
		{ new int[] { 0, 0, 1, 3 }, new int[] { 1, 0, 3, 1 }, new int[] { 1, 0, 2, 3  }, new int[] { 3, 3, 1, 0 } },
	};

	private int currentQuestionIndex = 0;
	private DataQuestion currentQuestion;

	private List<DataQuestion> _arrayQuestions = new List<DataQuestion>();
	/// <summary>
	/// Pre-filled with five nulls so answers can be set by index and IsAnsweredAllQuestions can
	/// spot empty slots.
	/// </summary>
	private List<DataAnswer> _arrayAnswers = new List<DataAnswer>(new DataAnswer[QUESTIONS_COUNT]);

	private bool _isContentFadedIn;

	private GameObject GO_Char;

	[SerializeField]
	private GameObject GO_CharParticles;

	private int _soundIDMagic;

	//======================================================================

	void Start()
	{
        // Subscribed here and removed in OnDestroy.
        Shop.OnQuizCharAppeared += OnQuizCharAppeared;

		Init();
	}

	void OnDestroy()
	{
		Shop.OnQuizCharAppeared -= OnQuizCharAppeared;
	}

	private void OnQuizCharAppeared()
	{
		GO_Char.SetActive(true);
		GO_CharParticles.SetActive(true);
	}

	private void Init()
	{
		// _state already starts as Intro, so the setter returns early here and the initial
		// visibility is whatever the scene holds.
		State = EState.Intro;
		CreateQuestions();
		SetQuestion(0);
        UpdateQuestionUI();
        UpdateNavUI();
	}

	private void CreateQuestions()
	{
		for (int questionIndex = 0; questionIndex < QUESTIONS_COUNT; questionIndex++)
		{
			DataQuestion question = DataQuestion.Create(ArrayQuestionTexts[questionIndex].ToUpper());
			for (int answerIndex = 0; answerIndex < ANSWERS_COUNT; answerIndex++)
			{
				question.arrayAnswers.Add(DataAnswer.Create(answerIndex, ArrayAnswerTexts[questionIndex, answerIndex].ToUpper(), ArrayAnswerSchoolPoints[questionIndex, answerIndex]));
			}
			_arrayQuestions.Add(question);
		}
	}

	public void SetQuestion(int index)
	{
		currentQuestionIndex = index;
		currentQuestion = _arrayQuestions[currentQuestionIndex];
	}

	private void UpdateQuestionUI()
	{
		for (int i = 0; i < ANSWERS_COUNT; i++)
		{
            Text_Question.text = currentQuestion.text;
            answerButtons[i].GetComponentInChildren<Text>().text = currentQuestion.arrayAnswers[i].text;
		}

        // Clears the UI selection so the clicked button does not stay highlighted.
        EventSystem.current.SetSelectedGameObject(null);

        _isContentFadedIn = true;
	}

    private IEnumerator UpdateQuestionUICoroutine()
    {
        // New texts appear 0.25 s after the click, while the FadeOutIn animation triggered by that
        // same click is running.
        yield return new WaitForSeconds(0.25f);
        UpdateQuestionUI();
    }

    private void UpdateNavUI()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Sums each school's points across the five stored answers and returns the index of the
    /// largest total. For example, picking the first answer every time gives totals 11, 3, 5 and 6,
    /// so the result is 0. IndexOf means a tie goes to the lowest index.
    /// </summary>
    int GetSchoolIndexBasedOnSchoolPoints()
	{
		int[] points = new int[ANSWERS_COUNT];
		for (int questionIndex = 0; questionIndex < QUESTIONS_COUNT; questionIndex++)
		{
			for (int schoolIndex = 0; schoolIndex < ANSWERS_COUNT; schoolIndex++)
			{
				// Needs all five answer slots filled, which is why it is only reached from Outro.
				points[schoolIndex] += _arrayAnswers[questionIndex].schoolPoints[schoolIndex];
			}
		}

		int max = Mathf.Max(points);
		return System.Array.IndexOf(points, max);
	}

	//======================================================================

	private EState State
	{
		get { return _state; }

		set
		{
			// Repeated assignments are ignored, so the Outro setup runs only once.
			if (_state == value)
				return;

			// GO_Quiz is never deactivated here; on the way to Outro it is scaled out by its
			// animator instead.
			GO_Intro.SetActive(false);
			GO_Outro.SetActive(false);

			if (value == EState.Intro)
			{
				GO_Intro.SetActive(true);
			}
			else if (value == EState.Quiz)
			{
				GO_Quiz.SetActive(true);
			}
			else if (value == EState.Outro)
			{
				GameSetup();

				// The looping ambient's ID is kept so Trigger_ButtonClick_StartGame can stop it.
				_soundIDMagic = ManagerSounds.PlayEffect("fx_magicambient", 0.1f, 0f, true);

				GO_Outro.SetActive(true);

				GO_Char = GameObject.Instantiate(ManagerResources.GetPrefabByName(
					"Chars/Prefabs", "ItemChar_" + Shop.Character.CharID),
					GO_CharSpawnPoint.transform);
				Transform pointBottom = GO_Char.transform.Find("Point_Bottom");
				// Uses the negated local position of the Point_Bottom child times 251, so that
				// point ends up near the spawn point once the model is scaled by 250.
				GO_Char.transform.localPosition = new Vector3(pointBottom.localPosition.x * -1 * 251f, pointBottom.localPosition.y * -1 * 251f, 0);
				GO_Char.transform.localScale = Vector3.one * 250f;
				GO_Char.SetActive(false);
				int schoolIndex = GetSchoolIndexBasedOnSchoolPoints() + 1;
				Image_CharSchool.sprite = ManagerResources.GetSpriteByPath("Schools/Icons_Main/School_" + schoolIndex);
				// The text comes from the player's SchoolID, which GameSetup set through
				// CreatePlayer.
				Text_SchoolText.text = ManagerGame.Instance.GetSchoolByID(Shop.Player.SchoolID).Text.ToUpper();

				PlayerPrefs.SetInt("IsQuizCompleted", 1);
			}

			_state = value;
		}
	}

	private void GameSetup()
	{
		int schoolIndex = GetSchoolIndexBasedOnSchoolPoints() + 1;
		// Enum.Parse throws ArgumentException if Schools has no member with this name.
		Schools schoolID = (Schools)System.Enum.Parse(typeof(Schools), "SCHOOL_" + schoolIndex);

		Debug.LogFormat("schoolID={0}", schoolID);

		ManagerGame.Instance.CreatePlayer(schoolID);

		Shop.Character.Open();
		Shop.Wand.Open();
		Shop.Spell.Open();
	}

    private bool IsAnsweredAllQuestions
    {
        get
        {
            for (int i = 0; i < _arrayAnswers.Count; i++)
            {
                if (_arrayAnswers[i] == null)
                    return false;
            }
            return true;
        }
    }

	//======================================================================

	public void Trigger_ButtonClick_StartQuiz()
	{
		State = EState.Quiz;
		ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
	}

	public void Trigger_ButtonClick_StartGame()
	{
		ManagerSounds.StopSound(_soundIDMagic, 0.1f);
		PanelsManager.Instance.OpenMenuPanels();
		ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
    }

	public void Trigger_ButtonClick_ChooseAnswer(int index)
	{
		// Clicking again on the same question overwrites its slot.
		_arrayAnswers[currentQuestionIndex] = currentQuestion.arrayAnswers[index];

        // The last question refreshes immediately; earlier ones refresh after the 0.25 s delay.
        if (currentQuestionIndex != (QUESTIONS_COUNT - 1))
        {
            StartCoroutine(UpdateQuestionUICoroutine());
        }
        else
        {
            UpdateQuestionUI();
        }        

		if (IsAnsweredAllQuestions)
		{
            GO_Quiz.GetComponent<Animator>().SetTrigger("ScaleOut");
			State = EState.Outro;
		}
        else if ((currentQuestionIndex < (QUESTIONS_COUNT - 1)) && !Animator_QuizContent.IsInTransition(0))
        {
			Animator_QuizContent.SetTrigger("FadeOutIn");
			SetQuestion(currentQuestionIndex + 1);
        }

        UpdateNavUI();

        ManagerSounds.PlayEffect("fx_buttonclick", 0f, 0f, false);
    }

	//======================================================================
}
