// 选人（WFUserPicker）、选部门（WFDepartmentPicker）控件的客户端脚本。
// 已选项保存在隐藏域中，格式为 text|value;text|value，服务器回发时读取。
var picker = {
    byId: function (id) {
        return document.getElementById(id);
    },
    // 展开/收起部门
    toggle: function (span) {
        var c = span.nextSibling;
        if (c) c.style.display = c.style.display == 'none' ? 'block' : 'none';
    },
    // 展开节点所在的各级部门
    expand: function (node) {
        for (var p = node.parentNode; p; p = p.parentNode)
            if (p.className == 'treeChildren') p.style.display = 'block';
    },
    // 以 HTTP GET 调用选人服务，回调得到 [{id, name}]
    call: function (method, args, callback) {
        var q = [];
        for (var k in args) q.push(k + '=' + encodeURIComponent(args[k]));
        var xhr = new XMLHttpRequest();
        xhr.open('GET', getxmlserviceUrl() + '/' + method + '?' + q.join('&'), true);
        xhr.onreadystatechange = function () {
            if (xhr.readyState != 4) return;
            var users = [], nodes = xhr.responseXML ? xhr.responseXML.getElementsByTagName('user') : [];
            for (var i = 0; i < nodes.length; i++)
                users.push({ id: nodes[i].getAttribute('id'), name: nodes[i].getAttribute('name') });
            callback(users);
        };
        xhr.send(null);
    },
    // 列表的全部项写入隐藏域
    syncHidden: function (lb, hiddenId) {
        var v = [];
        for (var i = 0; i < lb.options.length; i++)
            v.push(lb.options[i].text + '|' + lb.options[i].value);
        picker.byId(hiddenId).value = v.join(';');
    },
    // 加入已选列表（已有的跳过），超出 getMaxSelectedCount() 时提示 getMaxErrorMsg()
    add: function (lb, items) {
        var max = parseInt(getMaxSelectedCount(), 10) || 0;
        for (var i = 0; i < items.length; i++) {
            var exists = false;
            for (var j = 0; j < lb.options.length; j++)
                if (lb.options[j].value == items[i].id) exists = true;
            if (exists) continue;
            if (max > 0 && lb.options.length >= max) {
                alert(getMaxErrorMsg());
                return false;
            }
            lb.options.add(new Option(items[i].name, items[i].id));
        }
        return true;
    },
    // 移除已选列表中选中的项，all 时全部移除
    remove: function (lb, all) {
        for (var i = lb.options.length - 1; i >= 0; i--)
            if (all || lb.options[i].selected) lb.remove(i);
    },
    // 列表改变时：已选列表（isSelected 为 1）同步到隐藏域
    ClickUserLB: function (lb, listId, hiddenId, isSelected) {
        if (isSelected == 1) picker.syncHidden(lb, hiddenId);
    },
    // 提交前取消各列表中的选择：客户端加入的选项在服务器上没有
    unselect: function () {
        var lists = document.getElementsByTagName('select');
        for (var i = 0; i < lists.length; i++)
            if (/_(selectedNRUser|selectedAMUser|selectedARUser|selectedWFDP)$/.test(lists[i].id)) lists[i].selectedIndex = -1;
    },
    // 取得复选框：元素本身，或其中的第一个复选框（服务器控件的属性呈现在外层 span 上）
    checkbox: function (el) {
        return el.tagName == 'INPUT' ? el : el.getElementsByTagName('input')[0];
    }
};

var userpicker = {
    modelType: { normal: 0, advance: 1 },
    CurrentModel: 0,
    childCheck: false,
    userTypes: ['1', '2', '3'],
    currentDepart: null,
    el: function (suffix) {
        return picker.byId(getClientID() + '_' + suffix);
    },
    selectedList: function () {
        return userpicker.el(userpicker.CurrentModel == userpicker.modelType.advance ? 'selectedARUser' : 'selectedNRUser');
    },
    sync: function () {
        picker.syncHidden(userpicker.selectedList(), getClientID() + '_selected_postback');
    },
    treeBoxes: function () {
        var div = userpicker.el('NULL');
        return div ? div.getElementsByTagName('input') : [];
    },
    // 移动用户：0 选中的加入已选，1 移除选中的，2 全部加入，3 全部移除
    userMove: function (listId, type) {
        var target = userpicker.el(listId == 'ADLL' ? 'selectedARUser' : 'selectedNRUser');
        if (type == 0 || type == 2) {
            var items = [], i;
            if (listId == 'ADLL') {
                var source = userpicker.el('selectedAMUser');
                for (i = 0; i < source.options.length; i++)
                    if (type == 2 || source.options[i].selected) items.push({ id: source.options[i].value, name: source.options[i].text });
            } else {
                var boxes = userpicker.treeBoxes();
                for (i = 0; i < boxes.length; i++) {
                    if (type == 2 || boxes[i].checked) items.push({ id: boxes[i].value, name: boxes[i].title });
                    boxes[i].checked = false;
                }
            }
            picker.add(target, items);
        } else {
            picker.remove(target, type == 3);
        }
        userpicker.sync();
    },
    // 普通模式查询：按中文名、数字工号或 portal 帐号在树中找到并勾选用户
    normalSelect: function () {
        var key = userpicker.el('allText').value.replace(/^\s+|\s+$/g, ''), found = 0, boxes = userpicker.treeBoxes();
        for (var i = 0; i < boxes.length; i++) {
            var b = boxes[i];
            var match = key != '' && (b.title.indexOf(key) >= 0 || b.getAttribute('code') == key || b.getAttribute('loginid') == key);
            b.checked = match;
            b.parentNode.className = match ? 'found' : '';
            if (match) {
                picker.expand(b);
                found++;
            }
        }
        if (found == 0) alert('没有找到符合条件的用户');
    },
    // 切换模式：'0' 普通，'1' 高级
    changeModel: function (m) {
        var advance = m == '1';
        userpicker.CurrentModel = advance ? userpicker.modelType.advance : userpicker.modelType.normal;
        picker.byId('normalDiv').style.display = advance ? 'none' : 'block';
        picker.byId('advanceDiv').style.display = advance ? 'block' : 'none';
        picker.byId('normalModel').style.display = advance ? 'block' : 'none';
        picker.byId('advanceModel').style.display = advance ? 'none' : 'block';
        userpicker.sync();
    },
    fillUsers: function (users) {
        var lb = userpicker.el('selectedAMUser');
        lb.options.length = 0;
        for (var i = 0; i < users.length; i++)
            lb.options.add(new Option(users[i].name, users[i].id));
    },
    loadDepartUsers: function () {
        if (userpicker.currentDepart)
            picker.call('GetUsers', { dpid: userpicker.currentDepart, isChild: userpicker.childCheck, userTypes: userpicker.userTypes.join(',') }, userpicker.fillUsers);
    },
    // 高级模式：点击部门，列出其用户
    showDepartUsers: function (span) {
        var spans = userpicker.el('ADLL').getElementsByTagName('span');
        for (var i = 0; i < spans.length; i++) spans[i].style.fontWeight = spans[i] == span ? 'bold' : '';
        userpicker.currentDepart = span.getAttribute('dpid');
        userpicker.loadDepartUsers();
    },
    // 是否包含子部门
    selectChildCheck: function (el) {
        userpicker.childCheck = picker.checkbox(el).checked;
        userpicker.loadDepartUsers();
    },
    // 用户类型
    selectUserType: function (el, type) {
        var types = [], t = String(type);
        for (var i = 0; i < userpicker.userTypes.length; i++)
            if (userpicker.userTypes[i] != t) types.push(userpicker.userTypes[i]);
        if (picker.checkbox(el).checked) types.push(t);
        userpicker.userTypes = types;
        userpicker.loadDepartUsers();
    },
    // 高级模式查询
    advanceSelect: function () {
        picker.call('GetUserByParams', {
            cname: userpicker.el('cnameText').value, code: userpicker.el('numberCodeText').value,
            portal: userpicker.el('portalText').value, depart: userpicker.el('departText').value,
            userTypes: userpicker.userTypes.join(',')
        }, userpicker.fillUsers);
    },
    // 导入用户：读取按模板填写的文本文件（中文名以逗号分隔），加入已选用户
    UPUFile: function () {
        var f = picker.byId('userPickerUserFile');
        f.onchange = function () {
            if (!f.files || f.files.length == 0) return;
            var reader = new FileReader();
            reader.onload = function () {
                var names = reader.result.split(/[,，\r\n]+/).join(',').replace(/^,|,$/g, '');
                if (names == '') { alert(getErrorFileMsg()); return; }
                picker.call('ConvertToUserId', { names: names }, function (users) {
                    if (users.length == 0) { alert(getErrorFileMsg()); return; }
                    picker.add(userpicker.selectedList(), users);
                    userpicker.sync();
                });
                f.value = '';
            };
            reader.readAsText(f.files[0]);
        };
        f.click();
    },
    // 模版下载
    DLUFile: function () {
        window.open(getUserTxtModel());
    }
};

var departpicker = {
    // 全部部门 [id, name]，由控件输出
    departArray: [],
    el: function (suffix) {
        return picker.byId(getDPClientID() + '_' + suffix);
    },
    sync: function () {
        picker.syncHidden(departpicker.el('selectedWFDP'), getDPClientID() + '_selectedHidden');
    },
    // FilterID 中（逗号分隔）的部门不显示
    filtered: function (id) {
        var ids = getFilterId().split(',');
        for (var i = 0; i < ids.length; i++)
            if (ids[i] != '' && ids[i] == id) return true;
        return false;
    },
    nodes: function (listId) {
        return departpicker.el(listId).getElementsByTagName('span');
    },
    // 点击部门，加入已选部门
    selectDepart: function (span, listId) {
        picker.add(departpicker.el('selectedWFDP'), [{ id: span.getAttribute('dpid'), name: span.innerHTML }]);
        departpicker.sync();
    },
    // 1 移除选中的已选部门，3 全部移除
    departmentMove: function (listId, type) {
        picker.remove(departpicker.el('selectedWFDP'), type == 3);
        departpicker.sync();
    },
    // 按部门名称查询：在树中标出并展开找到的部门
    SelectDepartByName: function (textId, listId) {
        var key = picker.byId(textId).value.replace(/^\s+|\s+$/g, ''), ids = {}, found = 0, i;
        for (i = 0; i < departpicker.departArray.length; i++)
            if (key != '' && departpicker.departArray[i][1].indexOf(key) >= 0) ids[departpicker.departArray[i][0]] = true;
        var spans = departpicker.nodes(listId);
        for (i = 0; i < spans.length; i++) {
            var match = ids[spans[i].getAttribute('dpid')] && !departpicker.filtered(spans[i].getAttribute('dpid'));
            spans[i].className = match ? 'treeFolderName found' : 'treeFolderName';
            if (match) {
                picker.expand(spans[i]);
                found++;
            }
        }
        if (found == 0) alert('没有找到符合条件的部门');
    },
    // 隐藏 FilterID 指定的部门
    applyFilter: function () {
        var spans = departpicker.nodes('DP');
        for (var i = 0; i < spans.length; i++)
            if (departpicker.filtered(spans[i].getAttribute('dpid'))) spans[i].parentNode.style.display = 'none';
    }
};

// 回发后，隐藏域按服务器呈现的已选列表重建
window.addEventListener('load', function () {
    if (typeof getDPClientID == 'function' && departpicker.el('selectedHidden')) {
        departpicker.applyFilter();
        departpicker.sync();
    }
    if (document.forms[0]) document.forms[0].addEventListener('submit', picker.unselect);
    if (typeof getClientID == 'function' && userpicker.el('selected_postback')) userpicker.sync();
});
