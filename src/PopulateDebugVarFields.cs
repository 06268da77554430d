/*
 * Builds the debug variable list. After DebugAllVariables.AddAllVariablesIfNeeded runs, it creates
 * one prefab field per SaveFile variable under this object and records each field's value label by
 * name in definedVariables. Start builds the list only if InitializeContent has not already run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopulateDebugVarFields : MonoBehaviour
{
    private const string FIELD_PREFAB_NAME = "Debug Var Field";

    private Image _fieldPrefab;

    [Header("Set at Run Time")]
    public bool initialized;
    public Dictionary<string, Text> definedVariables;

    public void InitializeContent()
    {
        DebugAllVariables.AddAllVariablesIfNeeded();
        _fieldPrefab = Resources.Load<Image>(FIELD_PREFAB_NAME);
        definedVariables = new Dictionary<string, Text>();

        foreach (KeyValuePair<string, string> variable in SaveFile.variables)
        {
            CreateDebugVariableField(variable.Key, variable.Value);
        }

        initialized = true;
    }

    public void Start()
    {
        if (!initialized)
            InitializeContent();
    }

    public void CreateDebugVariableField(string in_name, string in_value)
    {
        Image field = Instantiate(_fieldPrefab, base.gameObject.transform, false);

        DebugVarsInputField label = field.GetComponentInChildren<DebugVarsInputField>();
        label.variableName.text = in_name;
        // An empty or null value shows an italic placeholder instead of a blank label.
        label.variableValue.text = string.IsNullOrEmpty(in_value) ? "<i>click to edit</i>" : in_value;
        // Keyed by variable name, so a repeated name keeps only the latest label.
        definedVariables[label.variableName.text] = label.variableValue;
    }
}
