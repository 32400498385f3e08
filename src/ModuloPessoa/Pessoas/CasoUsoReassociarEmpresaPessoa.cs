/*
 * Moves a person to another company. The target company is checked first, then the person is
 * restored and the aggregate applies the change. The result is saved in a unit of work only when
 * the aggregate reports an actual change. The answer is built from the request values, not from
 * the events the aggregate returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Resultado = Solribex.Dominio.Aplicacao.Resultado;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoReassociarEmpresaPessoa :
        CommandHandler<ReassociarEmpresaPessoa>
    {
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarEmpresaPessoa(
            RepositorioPessoa repositorioPessoa,
            RepositorioEmpresa repositorioEmpresa,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPessoa = repositorioPessoa;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            ReassociarEmpresaPessoa request,
            CancellationToken cancellationToken)
        {
            var empresa = new IdentidadeEmpresa(request.IdentidadeEmpresa);
            var empresaExiste = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();

            // Because the company is checked before the person, a request naming both an unknown
            // company and an unknown person reports only EmpresaNaoEncontrada.
            if (!empresaExiste)
                return Resultado.Evento(new Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos.EmpresaNaoEncontrada(request.IdentidadeEmpresa));

            var pessoa = await repositorioPessoa.Restaurar(new IdentidadePessoa(request.Identidade), cancellationToken).NoSync();

            if (pessoa == null)
                return Resultado.Evento(new PessoaNaoEncontrada(request.Identidade));

            // The returned events only decide whether to save; they are not passed on to the
            // caller.
            var eventos = pessoa.AlterarEmpresa(empresa);

            // If the aggregate reports NenhumaAlteracaoFoiRealizada, the call ends with an empty
            // result and nothing is written, even if other events were returned alongside it.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Salvar persists the already changed aggregate, and Commit runs only if Salvar
            // completes.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioPessoa.Salvar(pessoa, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new EmpresaPessoaReassociada(request.Identidade, request.IdentidadeEmpresa));
        }
    }
}
