using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades
{
    internal sealed class CasoUsoAlterarAplicativoAtividade
        : CommandHandler<AlterarAplicativoAtividade>
    {
        private readonly RepositorioAplicativo repositorioAplicativo;
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarAplicativoAtividade(RepositorioAplicativo repositorioAplicativo, RepositorioAtividade repositorioAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioAplicativo = repositorioAplicativo;
            this.repositorioAtividade = repositorioAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarAplicativoAtividade request, CancellationToken cancellationToken)
        {
            // The atividade is checked first, so when both identities are unknown the caller gets
            // AtividadeNaoEncontrada, not AplicativoNaoEncontrado.
            var atividade = await repositorioAtividade.Restaurar(new IdentidadeAtividade(request.Identidade), cancellationToken).NoSync();
            if (atividade == null)
                return Resultado.Evento(
                    new AtividadeNaoEncontrada(request.Identidade));

            var aplicativo = new IdentidadeAplicativo(request.NovoAplicativo);
            // The existence check runs before the no-change check. For example, if the atividade
            // already uses aplicativo 7 and the request asks for 7, Existe is still queried before
            // the handler returns no events.
            var aplicativoFoiEncontrado = await repositorioAplicativo.Existe(aplicativo, cancellationToken).NoSync();
            if (!aplicativoFoiEncontrado)
                return Resultado.Evento(new AplicativoNaoEncontrado(aplicativo.Valor));

            // The change is applied to the restored aggregate in memory. It is persisted only by
            // the Salvar below, so an early return leaves stored data untouched.
            var eventos = atividade.AlterarAplicativo(aplicativo);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Only the atividade repository writes here; the aplicativo itself is not
                // modified.
                await repositorioAtividade.Salvar(atividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(
                new AplicativoAtividadeAlterado(request.Identidade, request.NovoAplicativo));
        }
    }
}
