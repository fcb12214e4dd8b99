// 附件控件（WFUpLoadC）的客户端脚本
function __doPostBack2(eventTarget, eventArgument) {
    var theForm = document.forms[0];
    var fields = { __EVENTTARGET: eventTarget, __EVENTARGUMENT: eventArgument };
    for (var name in fields) {
        var input = theForm.elements[name];
        if (!input) {
            input = document.createElement('input');
            input.type = 'hidden';
            input.name = input.id = name;
            theForm.appendChild(input);
        }
        input.value = fields[name];
    }
    // 由按钮调用时，按钮自己提交表单（并带上按钮）；否则（如下载链接）在此提交
    var src = window.event ? (window.event.srcElement || window.event.target) : null;
    if (src && src.type == 'submit')
        return;
    theForm.submit();
    // 下载的应答是文件，页面不变：清空参数，免得下一次回发又当作下载
    theForm.elements['__EVENTTARGET'].value = '';
    theForm.elements['__EVENTARGUMENT'].value = '';
}

// 打开附件编辑页面
function OpenAttachmentEditPage(attid) {
    window.open('AttachmentEdit.aspx?attid=' + encodeURIComponent(attid), '_blank');
}
