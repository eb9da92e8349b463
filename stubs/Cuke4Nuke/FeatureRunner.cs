// Stand-in for Cucumber driving Cuke4Nuke (headless): reads a plain feature text (Feature, Scenario, Given/When/Then/And/But
// lines), matches each step's text to the [Given]/[When]/[Then] patterns of its step-definition class, runs that class's
// [Before] and [After] around each scenario on a fresh instance, and prints each step as passed, failed, pending, undefined or
// skipped. A failed or undefined step fails its scenario; a [Pending] one leaves it pending.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Cuke4Nuke.Framework
{
    public static class FeatureRunner
    {
        static readonly string[] keywords = { "Given ", "When ", "Then ", "And ", "But " };

        // Runs every scenario of the feature; beforeScenario is the host's part (a fresh world). Returns the failed scenarios.
        public static int Run(string featureText, Type steps, Action beforeScenario)
        {
            // Only Feature, Scenario and step lines are read; Background, Scenario Outline,
            // Examples, tags, tables and doc strings are not handled, unlike Cucumber, which runs
            // background steps before every scenario and expands an outline once per example row.
            List<KeyValuePair<string, List<string>>> scenarios = new List<KeyValuePair<string, List<string>>>();
            foreach (string raw in featureText.Split('\n'))
            {
                string line = raw.Trim();
                if (line.StartsWith("Feature:"))
                    Console.WriteLine(line);
                else if (line.StartsWith("Scenario:"))
                    scenarios.Add(new KeyValuePair<string, List<string>>(line, new List<string>()));
                else if (scenarios.Count > 0 && Array.Exists(keywords, k => line.StartsWith(k)))
                    scenarios[scenarios.Count - 1].Value.Add(line);
            }
            int failed = 0;
            foreach (KeyValuePair<string, List<string>> scenario in scenarios)
            {
                if (beforeScenario != null)
                    beforeScenario();
                Console.WriteLine("  " + scenario.Key);
                string outcome = RunScenario(scenario.Value, steps);
                Console.WriteLine("  => " + outcome);
                if (outcome == "failed")
                    failed++;
            }
            return failed;
        }

        static string RunScenario(List<string> lines, Type steps)
        {
            Dictionary<Type, object> world = new Dictionary<Type, object>();
            string outcome = "passed";
            try
            {
                RunHooks<BeforeAttribute>(steps, world);
            }
            catch (Exception e)
            {
                Console.WriteLine("    [Before] failed: " + Inner(e).GetType().Name + ": " + Inner(e).Message);
                outcome = "failed";
            }
            foreach (string line in lines)
            {
                string text = line.Substring(line.IndexOf(' ') + 1);
                string result;
                if (outcome != "passed")
                    result = "skipped";
                else
                {
                    result = RunStep(text, steps, world);
                    if (result != "passed")
                        outcome = result.StartsWith("pending") ? "pending" : "failed";
                }
                Console.WriteLine("    " + line + "  [" + result + "]");
            }
            try
            {
                RunHooks<AfterAttribute>(steps, world);
            }
            catch (Exception e)
            {
                Console.WriteLine("    [After] failed: " + Inner(e).GetType().Name + ": " + Inner(e).Message);
                outcome = "failed";
            }
            return outcome;
        }

        static string RunStep(string text, Type steps, Dictionary<Type, object> world)
        {
            {
                Type type = steps;
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    // The first definition whose pattern matches is run, unlike Cucumber, which
                    // reports the step as ambiguous when more than one definition matches.
                    foreach (StepAttribute step in method.GetCustomAttributes<StepAttribute>())
                    {
                        Match match = Regex.Match(text, step.pattern);
                        if (!match.Success)
                            continue;
                        if (method.IsDefined(typeof(PendingAttribute)))
                            return "pending";
                        ParameterInfo[] parameters = method.GetParameters();
                        object[] args = new object[parameters.Length];
                        try
                        {
                            for (int i = 0; i < parameters.Length; i++)
                                args[i] = i + 1 < match.Groups.Count ? Convert(match.Groups[i + 1].Value, parameters[i].ParameterType) : parameters[i].DefaultValue;
                            method.Invoke(Instance(type, world), args);
                            return "passed";
                        }
                        catch (Exception e)
                        {
                            return "failed: " + Inner(e).GetType().Name + ": " + Inner(e).Message;
                        }
                    }
                }
            }
            return "undefined";
        }

        static void RunHooks<T>(Type steps, Dictionary<Type, object> world) where T : Attribute
        {
            foreach (MethodInfo method in steps.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (method.IsDefined(typeof(T)))
                    method.Invoke(Instance(steps, world), null);
        }

        static object Instance(Type type, Dictionary<Type, object> world)
        {
            object instance;
            if (!world.TryGetValue(type, out instance))
            {
                instance = Activator.CreateInstance(type);
                world[type] = instance;
            }
            return instance;
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value.Trim(), true);
            return System.Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
        }

        static Exception Inner(Exception e)
        {
            return e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
        }
    }
}
