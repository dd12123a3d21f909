// Stand-in for DotNetNuke.Modules.Html (DotNetNuke.Modules.Html.dll) and its workflow-state permissions:
// DNN's seeded workflows "Direct Publish" (Published) and "Content Staging" (Draft, Published), kept by the
// stand-in. The REVIEW/APPROVE permissions of a state go to host and administrators.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Security.Permissions;

namespace DotNetNuke.Modules.Html
{
    public class WorkflowStateInfo
    {
        public int PortalID { get; set; }
        public int WorkflowID { get; set; }
        public string WorkflowName { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public int StateID { get; set; }
        public string StateName { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
        public bool Notify { get; set; }
    }

    public class WorkflowStateController
    {
        internal static readonly List<WorkflowStateInfo> States = new List<WorkflowStateInfo>
        {
            new WorkflowStateInfo { WorkflowID = 1, WorkflowName = "Direct Publish", Description = "Content is published as soon as it is saved.", StateID = 1, StateName = "Published", Order = 1, IsActive = true },
            new WorkflowStateInfo { WorkflowID = 2, WorkflowName = "Content Staging", Description = "Content is saved as a draft and published by an editor.", StateID = 2, StateName = "Draft", Order = 1, IsActive = true },
            new WorkflowStateInfo { WorkflowID = 2, WorkflowName = "Content Staging", Description = "Content is saved as a draft and published by an editor.", StateID = 3, StateName = "Published", Order = 2, IsActive = true },
        };

        public ArrayList GetWorkflows(int portalId)
        {
            return new ArrayList(States.GroupBy(s => s.WorkflowID).Select(g => g.First()).ToList());
        }

        public ArrayList GetWorkflowStates(int workflowId)
        {
            return new ArrayList(States.Where(s => s.WorkflowID == workflowId).OrderBy(s => s.Order).ToList());
        }

        public int GetFirstWorkflowStateID(int workflowId)
        {
            var states = GetWorkflowStates(workflowId);
            return states.Count == 0 ? -1 : ((WorkflowStateInfo)states[0]).StateID;
        }

        public int GetLastWorkflowStateID(int workflowId)
        {
            var states = GetWorkflowStates(workflowId);
            return states.Count == 0 ? -1 : ((WorkflowStateInfo)states[states.Count - 1]).StateID;
        }
    }

    /// <summary>
    /// This class has no members in this stub. DNN's HtmlTextController reads, saves and publishes
    /// the HTML module's content, with methods such as GetTopHtmlText and UpdateHtmlText.
    /// </summary>
    public class HtmlTextController { }
}

namespace DotNetNuke.Security.Permissions
{
    public class WorkflowStatePermissionInfo : PermissionInfoBase { public int StateID { get; set; } }
    public class WorkflowStatePermissionCollection : PermissionCollection<WorkflowStatePermissionInfo> { }

    public class WorkflowStatePermissionController
    {
        // no state grants anything beyond what host and administrators have
        public static WorkflowStatePermissionCollection GetWorkflowStatePermissions(int stateId)
        {
            return new WorkflowStatePermissionCollection();
        }

        public static bool HasWorkflowStatePermission(WorkflowStatePermissionCollection permissions, string permissionCode)
        {
            return TabPermissionController.Grants(permissions.Grants, permissionCode);
        }
    }
}
